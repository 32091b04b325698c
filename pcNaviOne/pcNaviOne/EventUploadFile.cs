namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate passing five doubles: Time, Speed, fileSize, finishSize and
    /// percent.
    /// </summary>
    public delegate void EventUploadFile(double Time, double Speed,double fileSize,double finishSize,double percent);
}
