// The launcher's part of starting the app: starts MainActivity on the stand-in device, whose app
// data folder stays in one place so that a stored login is found on the next start.
using System;
using Android.App;
using FENLEVEL.Droid;
using Xamarin.Forms.Platform.Android;

var activity = (FormsAppCompatActivity)Activity.Launch(typeof(MainActivity).Assembly);
var page = activity.PageOnScreen;
Console.WriteLine($"On screen: {page?.GetType().Name} \"{page?.Title}\"");

Console.WriteLine("Press Enter to close the app.");
Console.ReadLine();
Xamarin.Forms.Application.Current.SendSleep();
