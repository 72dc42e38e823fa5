namespace CyvoMex
{
    /// <summary>
    /// Eventos de apertura, cierre y cambio de estado del menu lateral (MyActionBarDrawerToggle).
    /// </summary>
    public delegate void ActionBarDrawerChangedEventHandler(object sender, ActionBarDrawerEventArgs e);
}
