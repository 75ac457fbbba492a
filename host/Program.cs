// The start: what Android's MainActivity does, on the console screen of the platform stand-in.
using System;
using Android.App;
using ObteVan;
using ObteVan.ViewModels;
using Plugin.CurrentActivity;
using Xamarin.Forms;

Forms.Init();
CrossCurrentActivity.Current.Activity = new Activity();
TrainingViewModel.FeedUrl = Environment.GetEnvironmentVariable("TRAINING_FEED_URL") ?? TrainingViewModel.FeedUrl;
ConsoleScreen.Current.LoadApplication(new App());
return ConsoleScreen.Current.Run(Console.In);
