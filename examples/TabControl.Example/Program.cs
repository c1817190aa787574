/*
 * Walks through one tab control from start to finish. It resolves the palette entry and the
 * matching factory, builds the control, runs one frame and applies the registered skin. It then
 * adds a page, selects it, adds a button as a child and prints the saved JSON. Finally it loads
 * that JSON into a second control made by the same factory.
 */
using Autofac;
using Common._3dpControl;
using System;
using UICommon;
using UICommon.Serialize;
using UnityEngine;
using static Autofac.DependencyInjection;

var info = Container.ResolveKeyed<IControlInfo>("TabControlInfo");
Console.WriteLine($"{info.ControlName} ({info.Type}), thumbnail {info.ThumbnailTexture.name}");
var factory = Container.ResolveKeyed<IControlFactory>(info.Type);
var tab = (TabControl.TabControl)factory.Create();
MonoBehaviour.RunFrame();
Container.ResolveKeyed<SkinSuiteBase>(typeof(TabControl.TabControl)).ApplyNewSkin(tab.gameObject);
tab.AddTabPage();
tab.CurrentSelectedIndex = 1;
tab.AddChild(Container.ResolveKeyed<IControlFactory>("UnityButton").Create());
var json = ControlSerializer.Serialize(tab);
Console.WriteLine(json);

var loaded = (TabControl.TabControl)factory.Create();
ControlSerializer.Deserialize(loaded, json);
Console.WriteLine($"Loaded: {loaded.OptionList.Count} pages, page {loaded.CurrentSelectedIndex} selected");
