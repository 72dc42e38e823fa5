/*
 * Shows a full-screen country picker over SplashActivity. The spinner is filled from the stored
 * country list, or from a two-entry default when that list is empty. Pressing accept maps the
 * chosen name to Mexico or the United States and asks the activity to switch the price zone.
 * PaisSeleccionado carries the choice from the spinner's ItemSelected handler to the accept
 * handler.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;

namespace CyvoMex
{
    public class SeleccionarPaisDialog : DialogFragment
    {
        private SplashActivity actividadPadre;
        string[] Countries;
        string PaisSeleccionado = string.Empty;
        Spinner PaisSpinner;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {

            // Null when another activity hosts the dialog; accept then only dismisses.
            actividadPadre = base.Activity as SplashActivity;
            base.OnCreateView(inflater, container, savedInstanceState);

            // The title feature has to be requested before the dialog's content is set.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(true);

            View view = inflater.Inflate(Resource.Layout.select_pais_dialog, container, true);
            TextView Aceptar = view.FindViewById<TextView>(Resource.Id.tv_aceptar);
            Aceptar.Click += (sender, e) =>
            {
                Dismiss();
                if (actividadPadre != null)
                {

                    // Only the exact name "MEXICO" maps to "MX" and 1. Every other name, including
                    // "U.S.A" and an empty selection, maps to "US" and 2. CambiarZonaBasePorPais
                    // then overwrites PaisActual with "1" or "2".
                    AdministradorComun.Instance.PaisActual = PaisSeleccionado == "MEXICO" ? "MX" : "US";
                    actividadPadre.CambiarZonaBasePorPais(PaisSeleccionado == "MEXICO" ? 1 : 2);

                }

            };
            Aceptar.Touch += (sender, e) => ViewsUtils.TextViewTint(sender, e, isFiltro: false, isAceptar: false, colorInactivo: "#FF474747", colorActivo: "#af1920");
            PaisSpinner = view.FindViewById<Spinner>(Resource.Id.select_pais_spinner);
            TextView RegionInfo = view.FindViewById<TextView>(Resource.Id.txt_region_aviso);
            RegionInfo.Visibility = ViewStates.Gone;            
            InitViews();
            return view;
        }

        void InitViews()
        {
            var PaisesDTO = AdministradorComun.Instance.PaisesZalvazo;
            var paisesList = PaisesDTO?.Paises ?? new List<PaisDto>();
            // With no stored countries the two defaults keep the spinner from being empty; the
            // first one matches the "MEXICO" check in the accept handler.
            if (paisesList?.Count == 0)
            {
                paisesList.Add(new PaisDto() { IdPais = 1, NombrePais = "MEXICO" });
                paisesList.Add(new PaisDto() { IdPais = 2, NombrePais = "U.S.A" });
            }
            List<string> listaPaises = new List<string>();
            for (int i = 0; i < paisesList.Count; i++)
            {
                string item = paisesList[i].NombrePais;
                listaPaises.Add(item);
            }
            Countries = listaPaises.ToArray();
            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, Countries);
            PaisSpinner.Adapter = adapter;
            // Until this fires, PaisSeleccionado is empty, which the accept handler treats as the
            // United States.
            PaisSpinner.ItemSelected += (sender, e) => { PaisSeleccionado = adapter.GetItem(e.Position); };
            PaisSpinner.SetSelection(0);
        }        

        public override void OnResume()
        {
            // The window is stretched to full screen and given a semi-transparent black
            // background, so the area around the dialog content is shaded.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.ParseColor("#88000000")));
            SetStyle(StyleNoFrame, Android.Resource.Style.Theme);
            var param = Dialog.Window.Attributes;
            // Dimming is turned off so the only shading is the background drawable set above.
            param.Flags &= ~WindowManagerFlags.DimBehind;
            param.DimAmount = 0f;
            Dialog.Window.Attributes = param;
            base.OnResume();
        }
    }
}
