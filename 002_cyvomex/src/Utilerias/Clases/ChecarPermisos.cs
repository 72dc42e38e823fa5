/*
 * Checks Android runtime permissions through the CrossPermissions API and requests any that are
 * not yet granted, showing a Toast with the application's permission message when a request is
 * denied. The constructor reads that message from the ZalvazoApp application object, so the
 * application context must be of that type. Both checks run only on Lollipop and later; on earlier
 * versions they return true without asking.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace CyvoMex.Utilerias.Clases
{
	public class ChecarPermisos
	{
		Activity actividad;
		readonly string mensaje;

		public ChecarPermisos()
		{
			this.mensaje = (Application.Context as ZalvazoApp).ObtenerMensajePermisos();
		}

		/// <summary>
		/// Returns true unless at least one permission ends up Denied after being requested; other
		/// non-granted statuses such as Unknown still count as success. Each permission is checked
		/// and requested in turn, and an exception skips only that permission. Example: with Camera
		/// granted and Storage denied, one toast shows and the method returns false.
		/// </summary>
		public async Task<bool> VerificarPermiso(params Permission[] permisos)
		{
			bool mostrarDialogo = true;

			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				foreach (Permission permiso in permisos)
				{
					try
					{
						PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(permiso);

						if (status != PermissionStatus.Granted)
						{
							await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permiso);
							Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(permiso);
							status = results[permiso];

							if (status == PermissionStatus.Denied)
							{
								Toast.MakeText(Application.Context, mensaje, ToastLength.Long).Show();
								mostrarDialogo = false;
							}
						}
					}
					catch (Exception e) { }
				}
			}

			return mostrarDialogo;
		}

		/// <summary>
		/// Single-permission variant: if the request result lacks the permission, status keeps the
		/// value from the initial check, and an exception is logged and leaves the result true.
		/// </summary>
		public async Task<bool> VerificarPermiso2(Permission permiso)
		{
			bool mostrarDialogo = true;

			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				try
				{
					PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(permiso);

					if (status != PermissionStatus.Granted)
					{
						await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permiso);
						Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(permiso);
						if (results.ContainsKey(permiso))
							status = results[permiso];

						if (status == PermissionStatus.Denied)
						{
							Toast.MakeText(Application.Context, mensaje, ToastLength.Long).Show();
							mostrarDialogo = false;
						}
					}
				}
				catch (Exception e) { Console.WriteLine($"Error en permisos: {e.Message}"); }
			}

			return mostrarDialogo;
		}

		private async Task<bool> DisplayAlert(string titulo, string contenido, string aceptar, Permission permiso)
		{
			bool variable = false;

			var alertDialog = new AlertDialog.Builder(Application.Context).Create();

			alertDialog.SetTitle(titulo);
			alertDialog.SetMessage(contenido);
			alertDialog.SetCancelable(true);
			alertDialog.SetButton(aceptar, async (z, ev) =>
			{
				variable = await VerificarPermiso(new Permission[] { permiso });
			});

			alertDialog.SetButton2("Cancel button", (z, ev) =>
			{
				variable = false;
			});

			alertDialog.Show();

			return variable;
		}
	}
}
