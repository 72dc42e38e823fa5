namespace CyvoMex
{
    /// <summary>
    /// Tipo de dispositivo segun el tamaño de pantalla (DeviceType.CurrentType).
    /// </summary>
    public enum DeviceTypes
    {
        /// <summary>
        /// Phone is the enum's default value (0).
        /// </summary>
        Phone,
        Tablet
    }
}
