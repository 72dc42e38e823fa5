/*
 * Sends Mobile Engage calls to the Emarsys REST API over HTTP POST. Requests use Basic
 * authentication built from the app ID and auth token, which the constructor reads from the
 * manifest meta-data. Each public call builds a JSON body that always carries application_id and
 * hardware_id, starts a thread-pool task and passes the body to postData. postData logs every
 * failure and swallows it, so the tasks do not report server errors to the caller. The static
 * tokenMain keeps the last non-blank push token passed to login, across every instance.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Java.Lang;
using Java.Util;
using Java.Net;
using Org.Json;
using Android.Webkit;
using Newtonsoft.Json;

namespace CyvoMex
{
	/// <summary>
	/// The Emarsys Mobile Engage Class.
	/// </summary>
	public class EmarsysMobileEngage
	{
		public string app_version;
		private Stream app_os;
		public string app_id;
		public string auth_token;
		public string android_id;
		/// <summary>
		/// This is static, so a push token passed to any login call is reused by later logins that
		/// pass a blank token.
		/// </summary>
		private static string tokenMain;

		/// <summary>
		/// Loads the auth token and app ID from within AndroidManifest.xml <br />
		/// </summary>
		/// <param name="context">The activity Context</param>
		public EmarsysMobileEngage (Android.Content.Context context)
		{
			// Android Variables			
			try {
				// If the meta-data bundle or either key is missing, the resulting exception is
				// caught and logged. The constructor still finishes, leaving app_id and auth_token
				// null.
				Android.Content.PM.ApplicationInfo appInfo = context.PackageManager.GetApplicationInfo (context.PackageName, PackageInfoFlags.MetaData);
				Bundle meta = appInfo.MetaData;
				this.auth_token = meta.GetString ("auth_token");
				this.app_id = meta.GetString ("app_id");
				// The literal text "null" counts as missing. The throw only exists to send this
				// case to the same log line as the other failures.
				if (app_id.Equals ("null") || auth_token.Equals ("null")) {
					PackageManager.NameNotFoundException e = new PackageManager.NameNotFoundException ();
					throw e;
				}
			} catch (System.Exception e) {
				Android.Util.Log.Debug ("Emarsys", "Failed to load auth_token or app_id from AndroidManifest, NullPointer: " + e.Message);
			}

			// The Android ID is sent as hardware_id in every request body.
			this.android_id = Android.Provider.Settings.Secure.GetString (context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

		}


		/// <summary>
		/// Emarsys Generic Event Call
		/// <c>var data = new Org.Json.JSONObject();
		/// data.Put("intro", "Introduccion a Emarsys");
		/// Mobileengage.evento("AprendiendoEmarsys",data);</c>
		/// </summary>
		/// <returns>The task</returns>
		/// <param name="evento">Evento.</param>
		/// <param name="data">Org.Json.JSONObject</param>
		public Task evento (string evento, Org.Json.JSONObject data)
		{
			return Task.Run (() => {
				// The event name becomes the last segment of the URL path. data is optional and,
				// when given, is nested under "attributes".
				string url_evento = "https://push.eservice.emarsys.net/api/mobileengage/v2/events/" + evento;
				Org.Json.JSONObject post_evento = new Org.Json.JSONObject ();
				try {
					post_evento.Put ("application_id", app_id);
					post_evento.Put ("hardware_id", android_id);
					if (data != null) {
						post_evento.Put ("attributes", data);
					}
				} catch (Org.Json.JSONException e) {
					global::Android.Util.Log.Debug ("TAG", e.Message);
				}

				global::Android.Util.Log.Debug ("Emarsys", "Mobile Event" + evento + " Triggered");
				postData (url_evento, post_evento, "evento");
			});
		}

		/// <summary>
		/// The open Task.
		/// <c>Mobileengage.message_open("213412425435234");</c>
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="msg_id">The SID send on intent.</param>
		public Task message_open (string msg_id)
		{
			return Task.Run (() => {
				string url_open = "https://push.eservice.emarsys.net/api/mobileengage/v2/events/message_open";
				Org.Json.JSONObject post_open = new Org.Json.JSONObject ();
				try {
					post_open.Put ("application_id", app_id);
					post_open.Put ("hardware_id", android_id);

					// msg_id must not be null, because Equals is called on it. Both branches store
					// the same text as "sid".
					if (msg_id.Equals ("null")) {
						post_open.Put ("sid", "null");
					} else {
						post_open.Put ("sid", msg_id);
					}
				} catch (Org.Json.JSONException e) {
					global::Android.Util.Log.Debug ("TAG", e.Message);
				}

				global::Android.Util.Log.Debug ("Emarsys", "in open()");
				postData (url_open, post_open, "message_open");
			});
		}


		/// <summary>
		/// The Login Task.
		/// </summary>
		/// <returns>The task.</returns>
		public Task login (PackageInfo Paquete, string token, string mail, string lang)
		{
			Android.Util.Log.Debug ("Emarsys", "in app_launch()");
			return Task.Run (() => {
				Android.Util.Log.Debug ("EmarsysPrueba", "Entró");
				string url = "https://push.eservice.emarsys.net/api/mobileengage/v2/users/login";
				Org.Json.JSONObject post_device = new Org.Json.JSONObject ();
				// The timezone is sent as the display name of the default calendar's zone, not as
				// a zone ID.
				Calendar cal = Calendar.Instance;
				Java.Util.TimeZone tz = cal.TimeZone;
				string timezone = tz.DisplayName;
				try {
					app_version = Paquete.VersionName;

					post_device.Put ("application_id", app_id);
					post_device.Put ("hardware_id", android_id);
					post_device.Put ("platform", "android");

					if (lang != null) {
						post_device.Put ("language", lang);
					} else {
						post_device.Put ("language", Locale.Default.Language);
					}

					post_device.Put ("timezone", timezone);
					post_device.Put ("device_model", getDeviceName ());
					post_device.Put ("application_version", app_version);
					post_device.Put ("os_version", Android.OS.Build.VERSION.Release);

					// The e-mail is sent as contact field 3 only when it contains some
					// non-whitespace text. The whitespace check alone already covers the empty
					// case.
					if (!string.IsNullOrEmpty (mail) && !string.IsNullOrWhiteSpace (mail)) {
						post_device.Put ("contact_field_id", 3);
						post_device.Put ("contact_field_value", mail);
					}

					// A blank token keeps the previously stored one. If no token has ever been
					// given, push_token is sent with whatever tokenMain holds, which may be null.
					if (!string.IsNullOrEmpty (token) && !string.IsNullOrWhiteSpace (token)) {
						tokenMain = token;

					}
					post_device.Put ("push_token", tokenMain);
					Android.Util.Log.Debug ("JSON", post_device.ToString ());
					postData (url, post_device, "login");
				} catch (Java.Lang.Exception e) {
					global::Android.Util.Log.Debug ("TAG", e.Message);
				}

			});
		}

		/// <summary>
		/// Contacts the update task.
		/// <c>
		/// var contactFields = new Org.Json.JSONObject();
		/// 				try {
		///						contactFields.Put ("3",emailv);
		///				} catch(Org.Json.JSONException e){
		///						global::Android.Util.Log.Debug ("TAG", e.Message);
		///				}
		///
		/// Mobileengage.contact_update(contactFields, 3)
		/// </c>
		/// </summary>
		/// <returns>The update.</returns>
		public Task<bool> contact_update (Org.Json.JSONObject contactdata, int mergefield)
		{
			// The task always returns true once postData returns, because postData swallows its
			// own errors.
			return Task.Run (() => {
				string url_contact_update = "https://push.eservice.emarsys.net/api/sdk/events/contact_update";
				Org.Json.JSONObject post_update = new Org.Json.JSONObject ();
				post_update.Put ("application_id", app_id);
				post_update.Put ("hardware_id", android_id);
				post_update.Put ("contact_fields", contactdata);
				post_update.Put ("merge_by_field", mergefield);
				global::Android.Util.Log.Debug ("Emarsys", "in contact_update()");
				postData (url_contact_update, post_update, "contact_update");
				return true;
			});
		}

		/// <summary>
		/// The Logout Task.
		/// </summary>
		/// <returns>The task.</returns>
		public Task logout ()
		{
			return Task.Run (() => {
				string url_logout = "https://push.eservice.emarsys.net/api/mobileengage/v2/users/logout";
				Org.Json.JSONObject post_close = new Org.Json.JSONObject ();
				post_close.Put ("application_id", app_id);
				post_close.Put ("hardware_id", android_id);

				global::Android.Util.Log.Debug ("Emarsys", "in logout()");
				postData (url_logout, post_close, "logout");
			});
		}

		/// <summary>
		/// Grabs the device name::MANUFACTURER + MODEL.
		/// </summary>
		/// <returns>The device name.</returns>
		public string getDeviceName ()
		{
			string manufacturer = global::Android.OS.Build.Manufacturer;
			string model = global::Android.OS.Build.Model;
			// For example, manufacturer "acme" with model "acme X1" gives "Acme X1", and
			// manufacturer "acme" with model "X1" also gives "Acme X1". The check avoids repeating
			// the manufacturer name.
			if (model.StartsWith (manufacturer)) {
				return capitalize (model);
			}
			return capitalize (manufacturer) + " " + model;
		}

		/// <summary>
		/// Posts the data to Emarsys REST via JSON. Should not be called directly. Use method shortcuts instead.
		/// </summary>
		/// <param name="endpoint">Endpoint.</param>
		/// <param name="postdata">Postdata.</param>
		/// <param name="Metodo">Metodo.</param>
		private void postData (string endpoint, Org.Json.JSONObject postdata, string Metodo)
		{
			try {
				global::Android.Util.Log.Error ("Android", "PostData");
				// The Basic credential is "app_id:auth_token", encoded as UTF-8 bytes and then
				// Base64 by ConvertStringToByteArray. If either field is null, it is joined as an
				// empty string.
				string concatPara = app_id + ":" + auth_token;
				string basicAuth = "Basic " + ConvertStringToByteArray (concatPara);
				System.Net.WebRequest request = WebRequest.Create (endpoint);
				request.Method = "POST";
				request.ContentType = "application/json";
				request.Headers.Add ("Authorization", basicAuth);

				using (var streamWriter = new StreamWriter (request.GetRequestStream ())) {
					// Write(object) sends the JSONObject's ToString output, which is the
					// serialized JSON text.
					streamWriter.Write (postdata);
					streamWriter.Flush ();
					streamWriter.Close ();
				}

				using (HttpWebResponse response = request.GetResponse () as HttpWebResponse) {
					// The API is expected to answer 202 Accepted. Any other success code is logged
					// as an error, and 4xx/5xx codes make GetResponse throw a WebException, which
					// is caught below.
					if (response.StatusCode != HttpStatusCode.Accepted)
						global::Android.Util.Log.Error (Metodo, "Error en la llamada al servidor: " + response.StatusCode.ToString ());

					using (var streamReader = new StreamReader (response.GetResponseStream ())) {
						var result = streamReader.ReadToEnd ();
						if (string.IsNullOrWhiteSpace (result)) {
							Android.Util.Log.Error (Metodo, "Respuesta vacia");
						}
                        else {
							// The response body is logged at error level whether or not it is
							// empty.
							Android.Util.Log.Error (Metodo, result);
						}
						
					}
				}

			} catch (System.Exception ex) {
				// Every failure ends here, so callers never see an exception from a post.
				global::Android.Util.Log.Error ("Catch", ex.Message);
			}
		}



		public string ConvertStringToByteArray (string hash)
		{
			byte[] arr = System.Text.Encoding.UTF8.GetBytes (hash);
			var base64 = System.Convert.ToBase64String (arr);
			return base64;
		}

		/// <summary>
		/// Capitalize the specified character!.
		/// </summary>
		/// <returns>The capitalize.</returns>
		/// <param name="s">S.</param>
		private string capitalize (string s)
		{
			// Returns an empty string for null or empty input. Otherwise only the first character
			// is upper-cased, and the rest is left as it is.
			if (s == null || s.Length == 0) {
				return "";
			}
			char first = s [0];
			if (Character.IsUpperCase (first)) {
				return s;
			} else {
				return Character.ToUpperCase (first) + s.Substring (1);
			}
		}
	}
}
