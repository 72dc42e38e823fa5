/*
 * Counts elapsed seconds with a System.Timers.Timer. IniciarContador starts a timer that fires
 * every 1000 ms, and each tick posts an increment of TiempoTranscurrido to the current activity's
 * UI thread. PararContadorDiferencia stops the timer held in contadorTiempo but does not reset the
 * count.
 */
using System;
using Android.App;
using Timers = System.Timers;

namespace CyvoMex.Utilerias.Clases
{
    public class FuncionesGenerales
	{
		public int TiempoTranscurrido { get; set; }
		public Timers.Timer contadorTiempo { get; set; }

		public FuncionesGenerales()
		{
		}

		public void IniciarContador()
		{
			iniciarContadorDiferencia(actualizarContador);
		}

		private void actualizarContador(object sender, EventArgs e)
		{
			(ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() =>
			{
				this.TiempoTranscurrido += 1;
				Console.WriteLine("Error " + this.TiempoTranscurrido.ToString());
			});
		}

		private void iniciarContadorDiferencia(Action<object, EventArgs> tiempo)
		{
			try
			{
				// Each call builds a new timer and replaces contadorTiempo, so only the most
				// recent timer can be reached for stopping.
				var timer = new Timers.Timer();
				timer.Elapsed += new Timers.ElapsedEventHandler(tiempo);
				timer.Interval = 1000;
				timer.Enabled = true;

				this.contadorTiempo = timer;
			}
			catch (Exception e)
			{
				Console.WriteLine("Error en AdministradorPedidos -> IniciarContador: " + e.Message);
			}
		}

		public void PararContadorDiferencia()
		{
			try
			{
				if (this.contadorTiempo != null)
				{
					this.contadorTiempo.Stop();
					this.contadorTiempo.Enabled = false;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error en AdministradorPedidos -> PararContador: " + e.Message);
			}
		}
	}
}
