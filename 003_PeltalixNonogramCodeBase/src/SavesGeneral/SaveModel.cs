/*
 * Keeps one value of type TData in Unity PlayerPrefs as a JSON string, under the key that a
 * subclass supplies. Initialize loads that value, or calls SetDefault when the key is absent, and
 * it must run before Data is read. ForceSave writes the current Data back. A default value is not
 * stored until ForceSave runs.
 */
using Newtonsoft.Json;
using Peltalix.DI.Interfaces;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.SavesGeneral
{
    public abstract class SaveModel<TData> : ISavable<TData>, IInitializable
    {
        protected abstract string SaveKey { get; }

        public TData Data { get; set; }
        
        public void Initialize()
        {
            if (PlayerPrefs.HasKey(SaveKey))
            {
                Data = Deserialize(PlayerPrefs.GetString(SaveKey));
            }
            else
            {
                SetDefault();
            }
        }
        
        public void ForceSave()
        {
            string json = Serialize(Data);
            PlayerPrefs.SetString(SaveKey, json);
        }

        protected abstract void SetDefault();

        protected virtual string Serialize(TData data)
        {
            return JsonConvert.SerializeObject(Data);
        }
        
        protected virtual TData Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<TData>(json);
        }
    }
}
