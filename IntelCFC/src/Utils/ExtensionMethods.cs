/*
 * General helpers as extension methods: byte-array joining and hex conversion, CFC user lookup and
 * mapping to plugin user info, rectangle edge adjacency, and list reordering. Each method stands
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Intel.CFC.Protocol;
using Intel.CFC.Plugin;

namespace Intel.CFC.Utils
{
    public static class ExtensionMethods
    {
        public static byte[] AppendArray(this byte[] arr1, byte[] arr2)
        {
            if (arr1 == null || arr2 == null)
            {
                throw new Exception("Invalid Array");
            }
            
            // The result holds arr1 followed by arr2, so {1,2} and {3} give {1,2,3}.
            byte[] newArray = new byte[arr1.Length + arr2.Length];
            Array.Copy(arr1, newArray, arr1.Length);
            Array.Copy(arr2, 0, newArray, arr1.Length, arr2.Length);

            return newArray;
        }

        public static string ToHexString(this byte[] data)
        {
            if (data == null)
            {
                return "";
            }

            string hex = "";
            for (int i = 0; i < data.Length; i++)
            {
                // Two uppercase digits per byte, so {0x0A,0xFF} gives "0AFF".
                hex += data[i].ToString("X2");
            }

            return hex;
        }

        public static byte[] HexStringToByteArray(this string hex)
        {
            List<byte> raw = new List<byte>();
            // Reads two characters at a time, and an odd trailing character is dropped, so "ABC"
            // gives {0xAB}. A non-hex pair makes Convert.ToByte throw.
            while (hex.Length >= 2)
            {
                raw.Add(Convert.ToByte(hex.Substring(0, 2), 16));
                hex = hex.Substring(2);
            }

            return raw.ToArray();
        }

        public static List<UserInfo> ToUserInfoList(this List<CFC_User> users)
        {
            var userInfos = new List<UserInfo>();

            // A null list yields an empty list rather than null.
            if (users != null)
            {
                foreach (var user in users)
                {
                    userInfos.Add(user.ToPluginUserInfo());
                }
            }

            return userInfos;
        }

        /// <summary>
        /// Returns the first user with a matching uniqueId, or null; a null list throws.
        /// </summary>
        public static CFC_User FindById(this List<CFC_User> users ,Guid Id)
        {
            foreach (var user in users)
            {
                if (Id == user.User_Details.uniqueId)
                {
                    return user;
                }
            }

            return null;
        }
        
        /// <summary>
        /// True only when edges touch and the rectangles share a Top (side by side) or a Left
        /// (stacked); sizes need not match. For example, (0,0,10,10) and (10,0,5,5) touch at x=10
        /// with equal Top, so the result is true.
        /// </summary>
        public static bool IsAjacentTo(this Rectangle rect, Rectangle adjRect)
        {
            if ((rect.Right == adjRect.Left) && (rect.Top == adjRect.Top))
            {
                return true;
            }

            if ((rect.Left == adjRect.Right) && (rect.Top == adjRect.Top))
            {
                return true;
            }

            if ((rect.Top == adjRect.Bottom) && (rect.Left == adjRect.Left))
            {
                return true;
            }

            if ((rect.Bottom == adjRect.Top) && (rect.Left == adjRect.Left))
            {
                return true;
            }

            return false;
        }

        public static void MoveItemAtIndexToTop<T>(this List<T> list, int index)
        {
            // An out-of-range index throws; {a,b,c} with index 2 becomes {c,a,b}.
            var item = list[index];
            list.RemoveAt(index);
            list.Insert(0, item);
        }
    }
}
