/*
 * Exposes a settable SettingsData object, an event carrying SettingsData, and read-only flags plus
 * a delay value.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.Settings
{
    public interface ISettings
    {
        event Action<SettingsData> OnUpdateSaves;
        SettingsData Settings { get; set; }

        bool ShowMistakes { get; }
        int ShowMistakesDelay { get; }
        bool ShowTrivialLines { get; }
        bool AutoCloseCompletedLines { get; }
    }
}
