/*
 * A category for one mail account, keyed "Email", which keeps its configuration tuple as an
 * observable property.
 */
using System;
using AsrThemeStudy;

namespace AsrThemeStudyUi.Documents
{
    public sealed class EmailCategory : Category
    {
        private Tuple<string, string, ImapSettings> _config;

        /// <summary>
        /// The header is built once from the first item and the host of the third item, so a later
        /// change to Config does not update Header. Both config and config.Item3 must be non-null.
        /// </summary>
        public EmailCategory(Tuple<string, string, ImapSettings> config)
            : base("Email", config.Item1 + "@" + config.Item3.Host)
        {
            Config = config;
        }

        public Tuple<string, string, ImapSettings> Config
        {
            get { return _config; }
            set { Set(() => Config, ref _config, value); }
        }
    }
}
