/*
 * Stores SettingsData under a key equal to the class name, so renaming the class leaves earlier
 * saves unread. Save replaces Data and writes it at once. SetDefault supplies first-run values,
 * with a mistakes delay of 5.
 */
using Peltalix.Nonogram.CodeBase.SavesGeneral;

namespace Peltalix.Nonogram.CodeBase.Settings
{
    public class SettingsSaveModel : SaveModel<SettingsData>
    {
        protected override string SaveKey { get; } = nameof(SettingsSaveModel);

        public void Save(SettingsData settingsData)
        {
            Data = settingsData;
            
            ForceSave();
        }

        protected override void SetDefault()
        {
            Data = new SettingsData
            {
                ShowMistakes = true,
                ShowMistakesDelay = 5,
                ShowTrivialLines = true,
                AutoCloseCompletedLines = true
            };
        }
    }
}
