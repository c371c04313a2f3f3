/*
 * Exposes the required profile and theme attributes of the asrConfig configuration section,
 * expanding environment variables in each value on every read.
 */
using System;
using System.Configuration;

namespace AsrThemeStudyUi
{
	internal sealed class AsrSettings : ConfigurationSection
	{
		[ConfigurationProperty("profile", IsRequired = true)]
		public string Profile
		{
			get
			{
				return Environment.ExpandEnvironmentVariables(this["profile"] as string);
			}
		}

		[ConfigurationProperty("theme", IsRequired = true)]
		public string Theme
		{
			get
			{
				return Environment.ExpandEnvironmentVariables(this["theme"] as string);
			}
		}

		public static AsrSettings GetConfig()
		{
			// Yields an empty instance when the section is absent from the configuration.
			return (AsrSettings)ConfigurationManager.GetSection("asrConfig") ?? new AsrSettings();
		}
	}
}
