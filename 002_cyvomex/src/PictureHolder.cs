/*
 * Holds a file, a directory and a bitmap in static fields shared app-wide; instances carry no
 * state of their own.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using CyvoMex;
using Android.Provider;
using Xamarin.Essentials;
using Android.Content.PM;
using Android.Media;
using System.IO;
using Java.IO;

namespace CyvoMex
{
	public class PictureHolder
	{
		public static Java.IO.File _file;
		public static Java.IO.File _dir;
		public static Bitmap bitmap;

		public PictureHolder() { }

	}
}
