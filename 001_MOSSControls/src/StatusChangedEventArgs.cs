/*
 * Carries a status message for a site URL, optionally with ExecutionData. Every constructor leaves
 * EnableApplicationDoEvents true, so a handler must clear it to opt out.
 */
namespace MOSSControls
{
   public class StatusChangedEventArgs : SiteExplorerEventArgs
   {
        protected StatusChangedEventArgs() 
        {
            enableApplicationDoEvents = true;
        }

        public StatusChangedEventArgs(string SiteUrl, string Status)
            : base(SiteUrl)
        {
            status = Status;
            enableApplicationDoEvents = true;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the URL, status and flag are set before
        /// ExecutionData is attached.
        /// </summary>
        public StatusChangedEventArgs(string SiteUrl, string Status, ExecutionData Data)
            : this(SiteUrl, Status)
        {
            status = Status;
            base.ExecutionData = Data;
        }

        private string status;
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        private bool enableApplicationDoEvents;
        public bool EnableApplicationDoEvents
        {
            get { return enableApplicationDoEvents; }
            set { enableApplicationDoEvents = value; }
        }

   }
}
