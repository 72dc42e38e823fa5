/*
 * Binds a list of Beneficios records to a ViewPager, with one inflated page per record.
 * BeneficiosAdapter inflates the item layout in InstantiateItem, fills in the title, subtitle,
 * description and phone, and finds the image by drawable name. It also wires the call button and
 * the previous/next buttons, and DestroyItem removes the page again. The inflated view itself is
 * returned as the page key, so matching a page to its key is a plain reference comparison. The
 * previous and next buttons wrap around at the ends of the list, so navigation forms a loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using CyvoMex.Membresia;
using CyvoMex.Membresia.Adaptadores;

namespace CyvoMex.Membresia.Adaptadores
{   [Android.App.ActivityAttribute(Label = "BeneficiosAdapter")]
    public class Beneficios
    {
        /// <summary>
        /// Plain data holder. The adapter uses only the file name of mBeImagen, without its
        /// extension, as a drawable resource name.
        /// </summary>
        public string mBeTitulo { get; set; }
        public string mBeSubtitulo { get; set; }
        public string mBeDescripcion { get; set; }
        public string mBeTelefono { get; set; }
        public string mBeImagen { get; set; }
    }

    public class BeneficiosAdapter : PagerAdapter
    {
        /// <summary>
        /// The constructor stores the caller's list reference as is, and Count and the wrap-around
        /// bounds both read that list.
        /// </summary>
        private List<Beneficios> _benefits;
        private Context _context;
        public event EventHandler<int> ItemClick;

        public BeneficiosAdapter(Context context, List<Beneficios> benefits)
        {
            _context = context;
            _benefits = benefits;
        }

        public override int Count => _benefits.Count;

        /// <summary>
        /// InstantiateItem returns the page view itself as its key, so identity comparison is
        /// enough to match a view to its object.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
        {
            return view == objectValue;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var context = container.Context;
            // attachToRoot is false because the view is added to the container explicitly at the
            // end of this method. Passing the container still lets its layout parameters apply to
            // the inflated root.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.item, container, false);

            var titleTextView = view.FindViewById<TextView>(Resource.Id.textView1);
            var subtitleTextView = view.FindViewById<TextView>(Resource.Id.textView2);
            var contentTextView = view.FindViewById<TextView>(Resource.Id.textView3);
            var phoneTextView = view.FindViewById<TextView>(Resource.Id.txtLlamarG);
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageView);
            var callButton = view.FindViewById<ImageButton>(Resource.Id.callButton);
            var previousButton = view.FindViewById<ImageButton>(Resource.Id.previousButton);
            var nextButton = view.FindViewById<ImageButton>(Resource.Id.nextButton);
            var benefit = _benefits[position];
            System.Console.WriteLine("Título: " + benefit.mBeTitulo);
            System.Console.WriteLine("Subtítulo: " + benefit.mBeSubtitulo);
            System.Console.WriteLine("Contenido: " + benefit.mBeDescripcion);
            System.Console.WriteLine("Teléfono: " + benefit.mBeTelefono);
            titleTextView.Text = benefit.mBeTitulo;
            subtitleTextView.Text = benefit.mBeSubtitulo;
            contentTextView.Text = benefit.mBeDescripcion;
            // A null or empty phone shows placeholder text. The click handlers re-check the raw
            // field, so the placeholder is never dialed.
            if (!string.IsNullOrEmpty(benefit.mBeTelefono))
            {
                phoneTextView.Text = benefit.mBeTelefono;
            }
            else
            {
                phoneTextView.Text = "Teléfono no disponible";
            }

            var imagenUrl = benefit.mBeImagen;
            if (!string.IsNullOrEmpty(imagenUrl))
            {
                // Only the file name without extension is kept, so a value such as img/promo.png
                // looks up the drawable named promo. GetIdentifier returns 0 when no drawable has
                // that name.
                var nombreDrawable = System.IO.Path.GetFileNameWithoutExtension(imagenUrl);
                imageView.SetImageResource(context.Resources.GetIdentifier(nombreDrawable, "drawable", context.PackageName));
            }
            else
            {
                System.Console.WriteLine("Imagen no disponible.");
            }


            // Both the phone text and the call button open the dialer prefilled with the number
            // rather than placing the call. Each closure captures this page's benefit, so every
            // page dials its own record.
            phoneTextView.Click += delegate
            {
                if (!string.IsNullOrEmpty(benefit.mBeTelefono))
                {
                    // Spaces and hyphens are stripped before building the tel: URI, so "12 34-56"
                    // becomes "tel:123456".
                    var phoneNumber = benefit.mBeTelefono.Replace(" ", "").Replace("-", "").Trim();
                    var dialIntent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + phoneNumber));
                    context.StartActivity(dialIntent);
                }
                else
                {
                    Toast.MakeText(context, "Teléfono no disponible", ToastLength.Short).Show();
                }
            };
            callButton.Click += delegate
            {
                if (!string.IsNullOrEmpty(benefit.mBeTelefono))
                {
                    var phoneNumber = benefit.mBeTelefono.Replace(" ", "").Replace("-", "").Trim();
                    var dialIntent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + phoneNumber));
                    context.StartActivity(dialIntent);
                }
                else
                {
                    Toast.MakeText(context, "Teléfono no disponible", ToastLength.Short).Show();
                }
            };

            // Moving back from position 0 jumps to the last item; with 4 items, position 0 goes to
            // 3. The cast assumes the container is the ViewPager hosting this adapter.
            previousButton.Click += (sender, e) =>
            {
                int newPosition = position - 1;
                if (newPosition < 0)
                {
                    newPosition = _benefits.Count - 1;
                }
                ((ViewPager)container).SetCurrentItem(newPosition, true);
            };

            // Moving forward from the last item wraps to 0; with 4 items, position 3 goes to 0.
            nextButton.Click += (sender, e) =>
            {
                int newPosition = position + 1;
                if (newPosition >= _benefits.Count)
                {
                    newPosition = 0;
                }
                ((ViewPager)container).SetCurrentItem(newPosition, true);
            };

            // The page has to be added here because inflation did not attach it, and DestroyItem
            // later removes this same view.
            container.AddView(view);
            return view;
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            container.RemoveView((View)objectValue);
        }
    }
}
