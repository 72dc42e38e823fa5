// Stand-in for Braintree's Drop-in UI, the PayPal checkout an app starts for a result: a screen with the amount where the customer
// approves it with a PayPal account, which the gateway (the backend) turns into a one-use payment nonce, or cancels (button or back).
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Braintreepayments.Api.Models;
using Newtonsoft.Json.Linq;

namespace Com.Braintreepayments.Api.Models
{
    public class PayPalRequest : Java.Lang.Object
    {
        public PayPalRequest(string amount) { Amount = amount; }
        internal string Amount { get; }
        internal string Moneda { get; private set; }
        public PayPalRequest CurrencyCode(string currencyCode) { Moneda = currencyCode; return this; }
    }

    public class PaymentMethodNonce : Java.Lang.Object, IParcelable
    {
        internal PaymentMethodNonce(string nonce) { Nonce = nonce; }
        public string Nonce { get; }
    }
}

namespace Com.Braintreepayments.Api.Dropin
{
    public class DropInRequest : Java.Lang.Object
    {
        string autorizacion;
        PayPalRequest paypal;

        public DropInRequest TokenizationKey(string tokenizationKey) { autorizacion = tokenizationKey; return this; }
        public DropInRequest PaypalRequest(PayPalRequest request) { paypal = request; return this; }

        /// <summary>
        /// Only the tokenization key and the PayPal amount and currency reach the screen; this stub
        /// offers PayPal alone, whereas Braintree's Drop-in also lists cards and the other payment
        /// methods enabled for the merchant.
        /// </summary>
        public Intent GetIntent(Context context) => new Intent(context, typeof(DropInActivity)).PutExtra("autorizacion", autorizacion)
            .PutExtra("importe", paypal?.Amount).PutExtra("moneda", paypal?.Moneda);
    }

    public class DropInResult : Java.Lang.Object, IParcelable
    {
        public const string ExtraDropInResult = "com.braintreepayments.api.dropin.EXTRA_DROP_IN_RESULT";
        internal DropInResult(PaymentMethodNonce nonce) { PaymentMethodNonce = nonce; }
        public PaymentMethodNonce PaymentMethodNonce { get; }
    }

    [Activity]
    public class DropInActivity : Activity
    {
        // The gateway's client API, fixed in the SDK.
        const string Pasarela = "https://paypal.example/v1/payment_methods/paypal_accounts";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var pantalla = new LinearLayout(this) { Orientation = Orientation.Vertical };
            T Vista<T>(T v, string id, string texto) where T : TextView
            {
                v.Id = Android.Content.Res.ResourceTable.IdOf("Id", id);
                v.Text = texto;
                pantalla.AddView(v);
                return v;
            }
            Vista(new TextView(this), "paypal_importe", "PayPal: " + Intent.GetStringExtra("importe") + " " + Intent.GetStringExtra("moneda"));
            var cuenta = Vista(new EditText(this), "paypal_cuenta", "");
            var error = Vista(new TextView(this) { Visibility = ViewStates.Gone }, "paypal_error", "");
            var aprobar = Vista(new Button(this), "paypal_aprobar", "Pagar");
            Vista(new Button(this), "paypal_cancelar", "Cancelar").Click += (s, e) => Finish();
            aprobar.Click += async (s, e) =>
            {
                aprobar.Enabled = false;
                var respuesta = await Aprobar(cuenta.Text);
                aprobar.Enabled = true;
                // When the gateway's EstatusProceso is not Correcto, this stub keeps the screen
                // open and shows MensajeProceso, whereas Braintree's Drop-in finishes with
                // RESULT_FIRST_USER and the error in an extra.
                if ((string)respuesta["EstatusProceso"] != "Correcto")
                {
                    error.Text = (string)respuesta["MensajeProceso"];
                    error.Visibility = ViewStates.Visible;
                    return;
                }
                SetResult(Result.Ok, new Intent().PutExtra(DropInResult.ExtraDropInResult, new DropInResult(new PaymentMethodNonce((string)respuesta["Nonce"]))));
                Finish();
            };
            SetContentView(pantalla);
        }

        async Task<JObject> Aprobar(string cuenta)
        {
            using (var http = new HttpClient())
            {
                var solicitud = new HttpRequestMessage(HttpMethod.Post, Pasarela)
                {
                    Content = new StringContent(new JObject { ["Cuenta"] = cuenta, ["Importe"] = Intent.GetStringExtra("importe"), ["Moneda"] = Intent.GetStringExtra("moneda") }.ToString(), Encoding.UTF8, "application/json")
                };
                solicitud.Headers.TryAddWithoutValidation("Authorization", Intent.GetStringExtra("autorizacion"));
                var respuesta = await http.SendAsync(solicitud);
                return JObject.Parse(await respuesta.Content.ReadAsStringAsync());
            }
        }
    }
}
