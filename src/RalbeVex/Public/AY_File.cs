/*
 * Static file helpers. They read and write text files under the internal storage path from
 * AY_Android, read text assets from Resources, delete the files in a directory and hash strings.
 * Missing files and assets come back as null instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    public static class AY_File
    {
        public static string GetInternalStoragePath()
        {
            return AY_Android.GetInternalStoragePath();
        }

        public static string GetExternalStoragePath()
        {
            return AY_Android.GetExternalStoragePath();
        }

        /// <summary>读取内部存储中的文件，没有时返回null</summary>
        public static string ReadFromFile(string fileName)
        {
            string path = GetInternalStoragePath() + "/" + fileName;
            if (!File.Exists(path))
                return null;

            return File.ReadAllText(path);
        }

        /// <summary>写入内部存储中的文件，safeWrite时先写临时文件再替换，写到一半不会损坏原文件</summary>
        public static void WriteToFile(string fileName, string content, bool safeWrite)
        {
            string path = GetInternalStoragePath() + "/" + fileName;
            if (safeWrite)
            {
                File.WriteAllText(path + ".tmp", content);
                // Overwrite is true, so an existing target file is replaced by the finished
                // temporary file.
                File.Move(path + ".tmp", path, true);
            }
            else
            {
                File.WriteAllText(path, content);
            }
        }

        public static void WriteToFullPathFile(string path, string content)
        {
            // Creates any missing parent folders; this does nothing if they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>读取Resources中的文本，没有时返回null</summary>
        public static string ReadFromResources(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
                return null;

            return textAsset.text;
        }

        public static void DirectoryClear(string directory)
        {
            // Deletes only the files at the top level; subfolders and their contents stay.
            foreach (string file in Directory.GetFiles(directory))
            {
                File.Delete(file);
            }
        }

        public static string MD5Encrypt(string content)
        {
            // Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters.
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(content)));
        }
    }
}
