namespace QuataTec
{
    /// <summary>
    /// The forms Program.Main can run, picked by the TestType setting.
    /// </summary>
    public enum TestType
    {
        /// <summary>
        /// The panel of request rows (form Gui).
        /// </summary>
        FullTest = 0,
        /// <summary>
        /// The quick mobile load test (form QAMobileTest).
        /// </summary>
        QuickMobile = 1
    }
}
