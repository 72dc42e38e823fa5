/*
 * Exposes an Action<Result> as a Java ICallback; Process forwards each result to Callback and
 * writes any thrown exception to the console.
 */
using System;
using Solnetra.Function;

namespace CyvoMex.Utilerias.Clases
{
	public class CallbackWrapper : Java.Lang.Object, ICallback
	{
		public CallbackWrapper() { }

		public Action<Result> Callback { get; set; }

		public void Process(Result result)
		{
			try
			{
				Callback(result);
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}
}
