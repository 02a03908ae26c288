/*
 * Adds a dictionary lookup that returns null for a missing key instead of throwing
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using BelveRio.Common.ContentTypes;
using BelveRio.Common;

namespace BelveRio.Menus
{
    public static class Extensions
    {
        public static MenuItemSetting GetSafe(this Dictionary<String, MenuItemSetting> dict, String key)
        {
            if (dict.ContainsKey(key)) return dict[key];
            else return null;
        }
    }
}
