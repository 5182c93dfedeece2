namespace QuataTec
{
    /// <summary>
    /// Defines a delegate hook called when the process
    /// has been determined to be finisned (no more 
    /// background operations going on.
    /// </summary>
    public delegate void EndOfProcessHookDelegate(object obj);
}
