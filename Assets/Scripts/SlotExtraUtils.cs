using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts.Controllers;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using LobbyItem = View.LobbyItem;
using LobbyItemType = View.LobbyItemType;

namespace Assets.Scripts
{
    /// <summary>
    /// Small helpers shared by the views and controllers.
    /// </summary>
    public static class SlotExtraUtils
    {
        private static readonly string[] MinifySuffixes = { "K", "M", "B", "T", "Q" };

        /// <summary>
        /// Shortens a large amount with a suffix and at most two decimals, e.g. 1500 gives "1.5K"
        /// and 2000000 gives "2M". Amounts below 1000 are written in full.
        /// </summary>
        public static string MinifyLong(this long value)
        {
            double amount = Math.Abs((double)value);
            if (amount < 1000)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }

            int suffixIndex = -1;
            while (amount >= 1000 && suffixIndex < MinifySuffixes.Length - 1)
            {
                amount /= 1000;
                suffixIndex++;
            }

            amount = Math.Floor(amount * 100) / 100;
            return (value < 0 ? "-" : string.Empty) + amount.ToString("0.##", CultureInfo.InvariantCulture) + MinifySuffixes[suffixIndex];
        }

        public static Sprite ConvertToSprite(this Texture2D texture)
        {
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// The lobby button art of the slot, found in its lobby list (VIP or not) the way SlotItem
        /// names it. Both are null when the slot is not in the list.
        /// </summary>
        public static void GetSlotMachineSkeletonAnimation(int slotId, bool isVip, out SkeletonDataAsset skeletonDataAsset, out Material material)
        {
            var lobbyScroll = GameController.Instance.LobbyScroll;
            var items = isVip ? lobbyScroll.LobbyVipItemList : lobbyScroll.LobbyNonVipItemList;

            FindSlotArt(items, slotId, out skeletonDataAsset, out material);
        }

        /// <summary>
        /// Puts the lobby button art of the slot on the given skeleton; the caller initializes it.
        /// </summary>
        public static void GetSlotMachineSkeletonAnimation(SkeletonAnimation skeletonAnimation, List<LobbyItem> items, int slotId)
        {
            SkeletonDataAsset skeletonDataAsset;
            Material material;
            if (!FindSlotArt(items, slotId, out skeletonDataAsset, out material))
            {
                return;
            }

            skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
            skeletonAnimation.GetComponent<MeshRenderer>().material = material;
        }

        private static bool FindSlotArt(List<LobbyItem> items, int slotId, out SkeletonDataAsset skeletonDataAsset, out Material material)
        {
            skeletonDataAsset = null;
            material = null;

            var item = items.Find(x => x.Type == LobbyItemType.Slot && x.ItemInfo != null && x.ItemInfo.Id == slotId);
            if (item == null || item.Package == null)
            {
                return false;
            }

            skeletonDataAsset = item.Package.GetSkeletonDataAsset(item.ItemInfo.Image.Replace("LobbyImage", "Button_SkeletonData"));
            material = item.Package.GetMaterial(item.ItemInfo.Image.Replace("LobbyImage", "Button_Material"));
            return true;
        }

        /// <summary>
        /// Comma-joined indices, e.g. "0,2,3"; the server splits the id string on ','.
        /// </summary>
        public static string IndicesToString(int first, int second, int third)
        {
            return new[] { first, second, third }.IndicesToString();
        }

        public static string IndicesToString(this int[] indices)
        {
            return string.Join(",", indices.Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>
        /// The number as an ordinal: 1st, 2nd, 3rd, 4th, 11th, 21st, ...
        /// </summary>
        public static string DisplayWithSuffix(int number)
        {
            int lastTwo = number % 100;
            if (lastTwo >= 11 && lastTwo <= 13)
            {
                return number + "th";
            }

            switch (number % 10)
            {
                case 1:
                    return number + "st";
                case 2:
                    return number + "nd";
                case 3:
                    return number + "rd";
                default:
                    return number + "th";
            }
        }

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string MD5Hash(this string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Puts a space before each capital letter that follows another character, e.g.
        /// "GoldenEgypt" gives "Golden Egypt".
        /// </summary>
        public static string SplitStringByCapitalLetters(this string text)
        {
            var builder = new StringBuilder(text.Length + 4);
            for (int i = 0; i < text.Length; i++)
            {
                if (i > 0 && char.IsUpper(text[i]) && text[i - 1] != ' ')
                {
                    builder.Append(' ');
                }
                builder.Append(text[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Newtonsoft.Json reader that turns every date of the reply into local time.
        /// </summary>
        public static class JsonDeserializer<T>
        {
            private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                // Each quest task is read as the DTO class of its TaskType.
                Converters = { new TaskBaseDTOConverter() }
            };

            public static T DeserializeWithLocalTime(string json)
            {
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
        }

        /// <summary>
        /// Equality comparer made of two lambdas, for Linq's Union, Except and the like.
        /// </summary>
        public class InlineComparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, T, bool> _equals;
            private readonly Func<T, int> _hash;

            public InlineComparer(Func<T, T, bool> equals, Func<T, int> hash)
            {
                _equals = equals;
                _hash = hash;
            }

            public bool Equals(T x, T y)
            {
                return _equals(x, y);
            }

            public int GetHashCode(T obj)
            {
                return _hash(obj);
            }
        }
    }
}
