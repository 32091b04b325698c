namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate passing a Windows Forms Control and an Enabled flag.
    /// </summary>
    public delegate void SetControlEnabledHandler(System.Windows.Forms.Control con, bool Enabled);
}
