/*
 * Exposes the saved settings through ISettings and reads them straight from the injected save
 * model's Data.
 */
using System;
using Peltalix.DI;

namespace Peltalix.Nonogram.CodeBase.Settings
{
    public class SettingsService: ISettings
    {
        [Inject] 
        private SettingsSaveModel _settingsSaveModel;
        
        public event Action<SettingsData> OnUpdateSaves;

        public SettingsData Settings
        {
            get => _settingsSaveModel.Data;
            // Setting stores the value, raises OnUpdateSaves and then writes PlayerPrefs, so
            // subscribers see the new data before it is saved. Every assignment saves, even when
            // the value has not changed.
            set
            {
                _settingsSaveModel.Data = value;
                OnUpdateSaves?.Invoke(value);
                _settingsSaveModel.ForceSave();
            }
        }

        public bool ShowMistakes => Settings.ShowMistakes;
        public int ShowMistakesDelay => Settings.ShowMistakesDelay;
        public bool ShowTrivialLines => Settings.ShowTrivialLines;
        public bool AutoCloseCompletedLines => Settings.AutoCloseCompletedLines;
    }
}
