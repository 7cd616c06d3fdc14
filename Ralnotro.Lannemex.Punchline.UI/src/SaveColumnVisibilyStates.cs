/*
 * Persists and restores which grid columns are visible, one stored setting per entity type. Save
 * flattens the visibility of every column into a dictionary keyed by field name. It serializes the
 * dictionary to bytes, stores it as a Base64 string in the matching setting and writes the
 * settings out. Load reads that string back, decodes and deserializes it, and copies each saved
 * flag onto the column with the same field.
 */
using System;
using System.Collections.Generic;

using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UI.Properties;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class SaveColumnVisibilyStates
    {
        public static void Save(ColumnInfoMuster columnInfoMuster, EntityType entityType)
        {
            // Keys are field names across all column collections; Add throws if two columns share
            // a field, so fields must be unique over the whole muster.
            var dic = new Dictionary<string, bool>();
            foreach (var item in columnInfoMuster)
            {
                foreach (var item2 in item)
                {
                    dic.Add(item2.PropertyInfo.Field, item2.IsVisible);
                }
            }
            var data = SerializerHelper.SerializeByte(dic);
            var result = Convert.ToBase64String(data);
            // An unsupported entity type throws here, after serializing but before any setting is
            // written, so nothing is saved.
            switch (entityType)
            {
                case EntityType.Campaign:
                    Settings.Default.CampaignColumnsVisibilityStates = result;
                    break;
                case EntityType.Keyword:
                    Settings.Default.KeywordColumnsVisibilityStates = result;
                    break;
                case EntityType.AdGroup:
                    Settings.Default.AdgroupColumnsVisibilityStates = result;
                    break;
                case EntityType.Ad:
                    Settings.Default.AdColumnsVisibilityStates = result;
                    break;
                default:
                    throw new Exception("错误的类型");
            }
            // Without this call the new value would stay in memory only and be lost when the
            // application closes.
            Settings.Default.Save();
        }
        public static void Load(ColumnInfoMuster columnInfoMuster, EntityType entityType)
        {
            byte[] data;
            switch (entityType)
            {
                case EntityType.Campaign:
                    // An empty setting means nothing was saved yet for this type, so every column
                    // keeps its current visibility.
                    if (string.IsNullOrEmpty(Settings.Default.CampaignColumnsVisibilityStates))
                        return;
                    data = Convert.FromBase64String(Settings.Default.CampaignColumnsVisibilityStates);
                    break;
                case EntityType.Keyword:
                    if (string.IsNullOrEmpty(Settings.Default.KeywordColumnsVisibilityStates))
                        return;
                    data = Convert.FromBase64String(Settings.Default.KeywordColumnsVisibilityStates);
                    break;
                case EntityType.AdGroup:
                    if (string.IsNullOrEmpty(Settings.Default.AdgroupColumnsVisibilityStates))
                        return;
                    data = Convert.FromBase64String(Settings.Default.AdgroupColumnsVisibilityStates);
                    break;
                case EntityType.Ad:
                    if (string.IsNullOrEmpty(Settings.Default.AdColumnsVisibilityStates))
                        return;
                    data = Convert.FromBase64String(Settings.Default.AdColumnsVisibilityStates);
                    break;
                default:
                    throw new Exception("错误的类型");
            }
            // The bytes must come from Save's serialization of a string-to-bool dictionary; other
            // contents will fail to deserialize.
            Dictionary<string, bool> dic = SerializerHelper.DeserializeByte<Dictionary<string, bool>>(data);
            foreach (ColumnInfoCollection item in columnInfoMuster)
            {
                foreach (ColumnInfo info2 in item)
                {
                    // A column added after the last save has no saved entry and keeps its current
                    // visibility.
                    bool visible;
                    if (!dic.TryGetValue(info2.PropertyInfo.Field, out visible))
                        continue;
                    if (visible)
                    {
                        info2.IsVisible = true;
                    }
                    else
                    {
                        info2.IsVisible = false;
                    }
                }
            }

        }
    }
}
