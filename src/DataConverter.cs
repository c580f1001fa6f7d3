/*
 * Lenient conversions from loosely typed values, where null or unparseable input falls back to a
 * caller-chosen default, plus Unix-time conversion, AES encryption and decryption that share one
 * fixed key and mode, and lowercase hex MD5 hashing.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

//数据类型转换辅助
public class DataConverter
{
    public static string ToString(object value)
    {
        if (value == null)
            return string.Empty;
        return value.ToString();
    }

    public static int ToInt(object value, int defaultValue = 0)
    {
        if (value == null)
            return defaultValue;
        int temp;
        // Parses the value's text with the current culture, so 3.5 or an out-of-range 3000000000
        // falls back to the default.
        if (Int32.TryParse(value.ToString(), out temp))
        {
            return temp;
        }
        else
        {
            return defaultValue;
        }
    }

    public static Int64 ToInt64(object value, Int64 defaultValue = 0)
    {
        if (value == null)
            return defaultValue;
        Int64 temp;
        if (Int64.TryParse(value.ToString(), out temp))
        {
            return temp;
        }
        else
        {
            return defaultValue;
        }
    }

    public static double ToDouble(object value, double defaultValue = 0)
    {
        if (value == null)
            return defaultValue;
        double temp;
        if (double.TryParse(value.ToString(), out temp))
        {
            return temp;
        }
        else
        {
            return defaultValue;
        }
    }

    public static float ToFloat(object value, float defaultValue = 0)
    {
        if (value == null)
            return defaultValue;
        // Parsed as double and then narrowed, so text beyond float range becomes infinity instead
        // of the default.
        double temp;
        if (double.TryParse(value.ToString(), out temp))
        {
            return (float)temp;
        }
        else
        {
            return defaultValue;
        }
    }

    public static bool ToBool(object value, bool defaultValue = false)
    {
        if (value == null)
        {
            return defaultValue;
        }
        else
        {
            // Values that are neither bool nor string go to Convert.ToBoolean, where numbers give
            // true unless zero and types it cannot convert throw.
            if (value is bool)
                return (bool)value;
            else if (value is string)
            {
                // Any casing of true and the exact text 1 give true; every other string, including
                // 0, yes or padded text, gives false rather than the default.
                if (value.ToString().ToLower() == "true" || value.ToString() == "1")
                    return true;
                else
                    return false;
            }
            else
                return Convert.ToBoolean(value);
        }
    }

    //时间戳转C#时间
    public static string TimeStampToString(double time, string format = "yyyy-MM-dd HH:mm:ss")
    {
        DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The value counts seconds from 1970-01-01 UTC and is shown in local time, so 0 prints
        // 1970-01-01 08:00:00 on a UTC+8 device.
        return startTime.AddSeconds(time).ToLocalTime().ToString(format);
    }

    //C#时间转时间戳
    public static long TimeToTimeStamp(DateTime dateTime)
    {
        DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // ToUniversalTime treats an Unspecified-kind time as local, and the cast drops fractional
        // seconds toward zero.
        return (long)(dateTime.ToUniversalTime() - startTime).TotalSeconds;
    }

    //C#时间格式化
    public static DateTime StringToDateTime(string strTime, string format = "yyyy-MM-dd HH:mm:ss")
    {
        System.Globalization.DateTimeFormatInfo myDtfi = new System.Globalization.DateTimeFormatInfo();
        myDtfi.ShortDatePattern = format;
        // The pattern only guides Convert.ToDateTime's general parsing rather than forcing an
        // exact match, and unparseable text throws FormatException.
        return Convert.ToDateTime(strTime, myDtfi);
    }

    //AES加密
    public static string AesEncrypt(string data)
    {
        byte[] encrypt = Encoding.UTF8.GetBytes(data);
        RijndaelManaged aes = new RijndaelManaged();
        // Key, ECB mode and PKCS7 padding must match AesDecrypt exactly or decryption fails; ECB
        // needs no IV, and the ciphertext comes back as Base64.
        aes.Key = Encoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_000");
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(encrypt, 0, encrypt.Length));
    }

    //AES解密
    public static string AesDecrypt(string data)
    {
        // Expects Base64 text made by AesEncrypt; malformed Base64 or mismatched ciphertext throws
        // rather than returning a default.
        byte[] decrypt = Convert.FromBase64String(data);
        RijndaelManaged aes = new RijndaelManaged();
        aes.Key = Encoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_000");
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(decrypt, 0, decrypt.Length));
    }

    //MD5 staring
    public static string StringToMd5(string value)
    {
        //实例化一个md5对像
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] result = md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(value.ToString()));

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            // Bytes below 16 format as one hex digit, so a zero is prefixed: 0x0A gives a, then
            // 0a, keeping the hash 32 characters.
            string strTemp = result[i].ToString("x");
            if (strTemp.Length == 1) sb.Append("0");
            sb.Append(strTemp);
        }
        return sb.ToString();
    }
}
