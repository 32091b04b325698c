namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate passing a ModuleName string plus visible and remove flags.
    /// </summary>
    public delegate void GotoModuleHandler(string ModuleName, bool visible, bool remove);
}
