// The start: what Android's MainActivity does, on the console screen of the platform stand-in.
using System;
using Android.App;
using ObteVan;
using Plugin.CurrentActivity;
using Xamarin.Forms;

Forms.Init();
CrossCurrentActivity.Current.Activity = new Activity();
ConsoleScreen.Current.LoadApplication(new App());
return ConsoleScreen.Current.Run(Console.In);
