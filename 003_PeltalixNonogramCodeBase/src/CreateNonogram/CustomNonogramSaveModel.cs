/*
 * Stores the list of custom nonograms as JSON under a fixed key through the SaveModel base class.
 * Both directions use the same color converter, so colors are written and read in one format.
 * SetDefault supplies an empty list as the starting value.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.SavesGeneral;
using Peltalix.Nonogram.CodeBase.SavesGeneral.JsonConverters;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram
{
    public class CustomNonogramSaveModel : SaveModel<List<NonogramData>>
    {
        protected override string SaveKey => "CustomNonogramSaveModel";

        protected override void SetDefault()
        {
            Data = new List<NonogramData>();
        }

        protected override string Serialize(List<NonogramData> data)
        {
            var settings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter>
                {
                    new ColorJsonConverter()
                }
            };
            var json = JsonConvert.SerializeObject(data, settings);
            // Logs the whole serialized list on every save, so the output grows with the number
            // and size of custom grids.
            Debug.Log(json);
            return json;
        }

        protected override List<NonogramData> Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                // Callers get null, not an empty list, when there is no stored text.
                return null;
            }

            var settings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter>
                {
                    new ColorJsonConverter()
                }
            };
            return JsonConvert.DeserializeObject<List<NonogramData>>(json, settings);
        }
    }
}
