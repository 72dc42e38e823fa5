/*
 * Exposes the app's default shared preferences as typed properties. Each getter reads a fixed key
 * and falls back to a default when the key was never written. Each setter writes through the one
 * editor created in the constructor and calls Apply, so the change is saved straight away in the
 * background. CurrentCountry and CurrentState have getters only; their values are written through
 * SetCountry and SetCurrentState. The rest of the app reads and writes these values only through
 * this object and never sees the key strings.
 */
using Android.App;
using Android.Content;
using Android.Preferences;

namespace CyvoMex
{
	public class AppPreferences
	{
		private ISharedPreferences prefs = null;
		/// <summary>
		/// Shared by every setter and by SetCountry/SetCurrentState. Because each write is followed
		/// by Apply, no edits stay pending between calls.
		/// </summary>
		private ISharedPreferencesEditor editor = null;
		/// <summary>
		/// The property that reads this key is CurrentCountry, and the stored key text is the one
		/// shown here. Anything else reading these preferences by raw key must use this exact
		/// string.
		/// </summary>
		const string current_country = "current_location_city";
		const string current_state = "current_location_state";
		const string language_locale = "language_locale";
		const string borrar_cache = "borrar_cache";
		const string mostrar_mensaje_calificar = "mostrar_mensaje";
		const string mensaje_calificar_no_mostrar = "eliminar_mensaje_calificar";
		const string latitud_udn_cliente = "latitudSucursalCliente";
		const string longitud_udn_cliente = "longitudSucursalCliente";
		const string mostrar_intro_zalvazo = "mostrar_intro_zalvazo";
		const string NombreUdnActual = "NombreUdnActual"; 
		const string NumeroUdnActual = "NumeroUdnActual";
		const string mostrar_fecha_login = "mostrar_fecha_login";

		const string numero_intentos = "numero_intentos";
		const string mostrar_mensaje_voz = "mostrar_mensaje_voz";

		const string numero_pedidos = "numero_pedidos";

		const string tipo_metodo_entrega = "tipo_metodo_entrega";

		public AppPreferences(Context c)
		{
			// Both prefs and editor come from the Context passed in, so every instance built from
			// the same app context shares one preference file.
			this.prefs = PreferenceManager.GetDefaultSharedPreferences(c);
			this.editor = prefs.Edit();
		}
		public bool MostrarMensajeVoz
		{
			get 
			{
				// Defaults to true, so the voice message counts as enabled until something stores
				// false.
				return prefs.GetBoolean(AppPreferences.mostrar_mensaje_voz, true);
			}
			set
			{
				editor.PutBoolean(AppPreferences.mostrar_mensaje_voz,value);
				editor.Apply();
			}
		}

		public int NumeroPedidos
		{
			get 
			{
				// Returns 0 when no count has been stored yet.
				return prefs.GetInt(AppPreferences.numero_pedidos,0);
			}
			set
			{
				editor.PutInt(AppPreferences.numero_pedidos,value);
				editor.Apply();
			}
		}

		public bool MostrarLoginFecha
		{
			get 
			{
				return prefs.GetBoolean(AppPreferences.mostrar_fecha_login,true);
			}
			set
			{
				editor.PutBoolean(AppPreferences.mostrar_fecha_login,value);
				editor.Apply();
			}
		}

		public int NumeroIntentos
		{
			get 
			{
				return prefs.GetInt(AppPreferences.numero_intentos,0);
			}
			set
			{
				editor.PutInt(AppPreferences.numero_intentos,value);
				editor.Apply();
			}
		}

		public string NombreUdnActualUsuario
		{
			get
			{
				// An empty string, not null, means no value has been stored.
				return prefs.GetString(NombreUdnActual, string.Empty);
			}
			set
			{
				editor.PutString(NombreUdnActual, value);
				editor.Apply();
			}
		}

		public string NumeroUdnActualUsuario
		{
			get
			{
				return prefs.GetString(NumeroUdnActual, string.Empty);
			}
			set
			{
				editor.PutString(NumeroUdnActual, value);
				editor.Apply();
			}
		}

		public bool MostrarIntroZalvazo
		{
			get
			{
				// Unlike MostrarMensajeVoz, this defaults to false.
				return prefs.GetBoolean(mostrar_intro_zalvazo,false);
			}
			set
			{
				editor.PutBoolean(mostrar_intro_zalvazo,value);
				editor.Apply();
			}
		}

		public bool MostrarCalificar
		{
			get
			{
				// MostrarCalificar defaults to false and DejarMostrarCalificar defaults to true.
				// They are stored under two separate keys and are not kept in step with each
				// other.
				return prefs.GetBoolean(mostrar_mensaje_calificar, false);
			}
			set
			{
				editor.PutBoolean(mostrar_mensaje_calificar, value);
				editor.Apply();
			}
		}

		public bool DejarMostrarCalificar
		{
			get
			{
				return prefs.GetBoolean(mensaje_calificar_no_mostrar, true);
			}
			set
			{
				editor.PutBoolean(mensaje_calificar_no_mostrar, value);
				editor.Apply();
			}
		}

		public int TipoMetodoEntrega
		{
			get
			{
				return prefs.GetInt(tipo_metodo_entrega,0);
			}
			set
			{
				editor.PutInt(tipo_metodo_entrega, value);
				editor.Apply();
			}
		}

		public string CurrentCountry
		{
			get 
			{
				// Returns null until SetCountry has stored a value.
				return prefs.GetString(current_country,null);
			}
		}

		public string CurrentState
		{
			get
			{
				return prefs.GetString(current_state, null);	
			}
		}

		public bool CacheEliminada
		{
			get 
			{
				return prefs.GetBoolean(borrar_cache,false);
			}
			set
			{
				editor.PutBoolean(borrar_cache,value);
				editor.Apply();
			}
		}

		public string LatitudDNCliente
		{
			get
			{
				// Coordinates are stored as strings and are null until set, so callers have to
				// check for null and parse them to numbers.
				return prefs.GetString(latitud_udn_cliente,null);
			}
			set
			{
				editor.PutString(latitud_udn_cliente, value);
				editor.Apply();
			}
		}

		public string LongitudUDNCliente
		{
			get
			{
				return prefs.GetString(longitud_udn_cliente,null);
			}
			set
			{
				editor.PutString(longitud_udn_cliente, value);
				editor.Apply();
			}
		}

		public void SetCountry(string name)
		{
			// This is the only writer of the key that CurrentCountry reads.
			editor.PutString(AppPreferences.current_country, name);
			editor.Apply();
		}

		public void SetCurrentState(string name)
		{
			editor.PutString(AppPreferences.current_state, name);
			editor.Apply();
		}
	}
}
