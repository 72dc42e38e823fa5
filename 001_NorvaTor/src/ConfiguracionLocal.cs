/*
 * Keeps one process-wide Config in a lazily created singleton; every Instance read takes the lock,
 * and that Config is read by the HTTP handlers and changed by ServicioBase.
 */
namespace NorvaTor.Core
{
    public class ConfiguracionLocal
    {
        private ConfiguracionLocal()
        {
            Configuracion = new Config();
        }

        static ConfiguracionLocal instance = null;
        static readonly object padlock = new object();
        public static ConfiguracionLocal Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ConfiguracionLocal();
                    }
                    return instance;
                }
            }
        }

        public Config Configuracion { get; }
    }
}
