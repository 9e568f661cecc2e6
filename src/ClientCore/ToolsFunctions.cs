using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using LogUtil;

namespace ClientCore
{   
    public static class ToolsFunctions
    {
        /// <summary>
        /// 用点乘方法计算Hash值
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static UInt64 CalculateHash(string text)
        {
            UInt64 hashedValue = 3074457345618258791ul;
            for (int i = 0; i < text.Length; i++)
            {
                hashedValue += text[i];
                hashedValue *= 3074457345618258799ul;
            }
            return hashedValue;
        }
        /// <summary>
        /// 获取场景主摄像机
        /// </summary>
        /// <returns></returns>
        public static Camera GetCurrentCamera()
        {
            if (Camera.main == null)
            {
                return UICameraEffect.Singleton.hlCamera;
            }
            else
            {
                return Camera.main;
            }
        }
        /// <summary>
        ///  获取Guid UI64类型
        /// </summary>
        /// <returns></returns>
        public static UInt64 GetGuidUI64()
        {
            return CalculateHash(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// 获取数的指定位数的位
        /// </summary>
        public static Int32 GetIntSomeBit(Int32 src, Int32 mask)
        {
            return (src >> mask) & 0x00000001;
        }

        /// <summary>
        /// 获取IP
        /// </summary>
        public static string GetIPv6(string mHost, string mPort)
        {
            return StringUtils.LinkText(mHost, "&&ipv4");
        }

        /// <summary>
        /// 获取数的指定位数的位
        /// </summary>
        public static long GetLongSomeBit(long src, Int32 mask)
        {
            return (src >> mask) & 0x00000001;
        }

        /// <summary>
        /// 生成区间内不重复的随机数
        /// </summary>
        /// <param name="start">随机数起始值</param>
        /// <param name="end">随机数结束值</param>
        /// <param name="n">生成随机数个数</param>
        /// <returns>区间内n个不重复的随机数</returns>
        public static Int32[] GetNoRepeatRandom(Int32 start, Int32 end, Int32 n)
        {
            if (n <= 0 || start > end)
            {
                return null;
            }
            Int32 rangNum = end - start + 1;
            if (n > rangNum)
            {
                return null;
            }
            //建立备用数组
            Int32[] tempArray = new Int32[rangNum];
            for (Int32 i = start; i < start + rangNum; i++)
            {
                tempArray[i - start] = i;
            }
            Int32[] result = new Int32[n];
            Int32 index = 0;
            for (Int32 j = 0; j < result.Length; j++)
            {
                //随机取一值，放于返回的数组中
                index = Global.Srand.Next() % rangNum--;
                result[j] = tempArray[index];
                //使用备用数组的最后一位（没有使用过的数）覆盖掉已使用的数字，同时减少随机因子的数值(达到不能随机到的目的)
                tempArray[index] = tempArray[rangNum];
            }
            return result;
        }

        /// <summary>
        /// 获取平台类型
        /// </summary>
        /// <returns></returns>
        public static string GetPlatformDefines()
        {
#if UNITY_ANDROID
            return "Android";
#elif UNITY_IPHONE
        return "IOS";
#else
        return "Windows";
#endif
        }


        /// <summary>
        /// 返回区间随机数
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns>[min,max)</returns>
        public static Int32 GetRandom(Int32 min, Int32 max)
        {
            return Global.Srand.Next(min, max);
        }

        /// <summary>
        /// 返回区间随机数
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <returns>[min,max)</returns>
        public static float GetRandom(float min, float max)
        {
            return (float)(Global.Srand.NextDouble() * (max - min)) + min;
        }

        /// <summary>
        /// Scale of a bear covering the cells from (fromX, fromY) to (toX, toY), inclusive, over its
        /// prefab's own size. Prefabs stand upright (wider bears are turned 90 degrees), so x
        /// scales the short side and y the long one; square bears are 2 x 2 cells, others 2 x 3.
        /// </summary>
        public static Vector3 GetScale(Int32 fromX, Int32 fromY, Int32 toX, Int32 toY)
        {
            Int32 width = Mathf.Abs(fromX - toX) + 1;
            Int32 height = Mathf.Abs(fromY - toY) + 1;
            Int32 shortSide = Mathf.Min(width, height);
            Int32 longSide = Mathf.Max(width, height);
            if (shortSide == longSide)
            {
                return new Vector3(shortSide / 2f, longSide / 2f, 1f);
            }
            return new Vector3(shortSide / 2f, longSide / 3f, 1f);
        }

        /// <summary>
        /// 获取某个字符串Md5码
        /// </summary>
        /// <param name="stringMessage"></param>
        /// <returns></returns>
        public static string GetStringMd5(string stringMessage)
        {
#if UNITY_IPHONE
         return DevPlatform.AppPlatform.Md5(stringMessage);
#else
            byte[] input = new UTF8Encoding().GetBytes(stringMessage);
            MD5 md5 = new MD5CryptoServiceProvider();
            return BitConverter.ToString(md5.ComputeHash(input)).Replace("-", string.Empty).ToLower();
#endif

        }
        /// <summary>
        /// 判断email
        /// </summary>
        /// <param name="strEmail"></param>
        /// <returns></returns>
        public static bool IsEmailValid(string strEmail)
        {
            return Regex.IsMatch(strEmail, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }
        /// <summary>
        ///判断double相等
        /// </summary>
        /// <param name="sdouble"></param>
        /// <param name="ddouble"></param>
        /// <returns></returns>
        public static bool IsEquals(double sdouble, double ddouble)
        {
            //验证是否相等
            if (Math.Abs(sdouble - ddouble) <= 1e-9 * Math.Max(1.0, Math.Max(Math.Abs(sdouble), Math.Abs(ddouble))))//允许舍入误差
            {
                //相等
                return true;
            }
            else
            {
                //不相等
                return false;
            }
        }
        /// <summary>
        ///判断float相等
        /// </summary>
        /// <param name="sfloat"></param>
        /// <param name="dfloat"></param>
        /// <returns></returns>
        public static bool IsEquals(float sfloat, float dfloat)
        {
            //验证是否相等
            if (Math.Abs(sfloat - dfloat) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(sfloat), Math.Abs(dfloat))))//允许舍入误差
            {

                return true;//相等
            }
            else
            {

                return false;//不相等
            }
        }
        /// <summary>
        /// 方便log
        /// </summary>
        /// <param name="l"></param>
        public static string ListToString<T>(List<T> l)
        {
            if (l == null)
            {
                return string.Empty;
            }
            string text = string.Empty;
            Int32 count = l.Count;
            for (Int32 i = 0; i < count; ++i)
            {
                text = StringUtils.LinkText(text, l[i].ToString(), "\r\n");
            }
            return text;
        }

        /// <summary>
        /// 方便log
        /// </summary>
        /// <param name="o">string,error,warning</param>
        public static void Log(object o)
        {
        }
        /// <summary>
        /// 方便log
        /// </summary>
        /// <param name="o">string,error,warning</param>
        public static void LogError(object o)
        {
        }

        /// <summary>
        /// log exception
        /// </summary>
        /// <param name="e"></param>
        public static void LogException(Exception e)
        {
        }

        /// <summary>
        /// 日志记录
        /// </summary>
        /// <param name="o"></param>
        public static void LogRecord(object o)
        {
            LogManager.Singleton.LogRecord(o.ToString());
        }

        /// <summary>
        /// 日志报警
        /// </summary>
        /// <param name="o"></param>
        public static void LogWarning(object o)
        {
        }
        /// <summary>
        /// 合并数组
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        public static object[] MergerArray(object[] first, object[] second)
        {
            if (first == null) return second;
            if (second == null) return first;
            object[] tempArray = new object[first.Length + second.Length];
            first.CopyTo(tempArray, 0);
            second.CopyTo(tempArray, first.Length);
            return tempArray;
        }

        /// <summary>
        /// 设置GameObject layer
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer"></param>
        public static void SetLayer(GameObject go, Int32 layer, Boolean includeChild = true)
        {
            go.layer = layer;
            if (includeChild)
            {
                Transform trans = go.transform;
                Int32 count = trans.childCount;
                for (Int32 i = 0; i < count; ++i)
                {
                    SetLayer(trans.GetChild(i).gameObject, layer);
                }
            }
        }


        /// <summary>
        /// 得到key对应枚举的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T Translate<T>(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                ToolsFunctions.Log("key is null or empty!");
                return default(T);
            }

            char[] tempArray = key.ToCharArray();
            if (tempArray[0] >= '0' && tempArray[0] <= '9')
            {
                return (T)Enum.ToObject(typeof(T), StringUtils.StringToInt(key));
            }

            if (!Enum.IsDefined(typeof(T), key))
            {
                return default(T);
            }
            return (T)Enum.Parse(typeof(T), key, true);
        }
    }
}
