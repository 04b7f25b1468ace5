/*
 * Holds the four player settings as a plain serializable record that Json.NET can build through
 * the parameterless constructor.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.Settings
{
    [Serializable]
    public class SettingsData
    {
        public bool ShowMistakes { get; set; }
        public int ShowMistakesDelay { get; set; }
        public bool ShowTrivialLines { get; set; }
        public bool AutoCloseCompletedLines { get; set; }

        public SettingsData()

        {
        }

        /// <summary>
        /// Copies every field, so callers can write new SettingsData(old){ Field = x } and replace
        /// the stored instance instead of changing it.
        /// </summary>
        public SettingsData(SettingsData settingsData)
        {
            ShowMistakes = settingsData.ShowMistakes;
            ShowMistakesDelay = settingsData.ShowMistakesDelay;
            ShowTrivialLines = settingsData.ShowTrivialLines;
            AutoCloseCompletedLines = settingsData.AutoCloseCompletedLines;
        }
    }
}
