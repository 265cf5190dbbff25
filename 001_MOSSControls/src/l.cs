namespace MOSSControls
{
    /// <summary>
    /// Hidden strings of the controls: each one stays its own token
    /// </summary>
    internal static class l
    {
        /// <summary>
        /// Returns the token of the hidden string n
        /// </summary>
        internal static string ax(int n)
        {
            return "ntagi: " + n;
        }
    }
}
