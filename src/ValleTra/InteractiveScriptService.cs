/*
 * Downloads zipped interactive scripts, unpacks them on a thread pool into a per-archive folder
 * under the module's data storage, and reads text files back from that folder.
 * PrepareInteractiveScript tracks downloads in flight by file name, checks an optional MD5 and
 * hands the URL to the web client service. It then passes the bytes to DeCompress, which clears
 * the target folder and runs UnZipFloClass there. The caller's delegate gets a 0 or 1 code plus a
 * map from extracted file names to their folders inside the archive. PrepareReadfScript and
 * PrepareReadScriptFile read one .json or .lua file from the folder GetZipPath derives, optionally
 * decrypting it first. Initialize must run before any path helper, because it sets the storage
 * root.
 */
using UnityEngine;
using System;
using IVG;
using System.Collections.Generic;
using System.IO;
using LitJson;
using VRThreadPool;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;

namespace ValleTra
{
    public class InteractiveScriptService : VRService
    {
        /// <summary>
        /// Key text handed to Encrypt when a read asks for decryption; it is fetched once, when the
        /// service is constructed.
        /// </summary>
        public string key = DordatorVideo.GetIvgVideoSigned_key();
        private string _storagePath;
        public const string subFolder = "ZipOutPut";
        /// <summary>
        /// Maps an archive's file name to false while its download is in flight. Entries are
        /// removed when the download finishes or the MD5 check fails, and no code here sets true.
        /// </summary>
        private Dictionary<string, bool> _dictDownloading = new Dictionary<string, bool>();

        public InteractiveScriptService()
        {
        }

        public static InteractiveScriptService Create()
        {
            return new InteractiveScriptService();
        }

        protected void LOG(string str)
        {
            DordatorLog.LogDebug("InteractiveScriptService", str);
        }

        protected void LOGE(string str)
        {
            DordatorLog.LogInfo("InteractiveScriptService", str);
        }

        public override int Initialize(object param)
        {
            mIsInitialized = true;
            // Clearing the in-flight map lets a re-initialized service accept every URL again.
            _dictDownloading.Clear();
            // Root for both the downloaded archive path and the extraction folder; the path
            // helpers use it, so they depend on Initialize having run.
            _storagePath = VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType(SystemInfoService.LocalStorageType.Data);
            return 0;
        }

        public override int Uninitialize()
        {
            mIsInitialized = false;
            return 0;
        }

        private string GetFileName(string url)
        {
            return Path.GetFileName(url);
        }

        private string GetDirectoryName(string url)
        {
            return Path.GetDirectoryName(url);
        }

        private string GetStoragePath(string url)
        {
            // A url ending in /a/intro.zip gives <root>/intro.zip. Only the last path segment is
            // kept, so archives with the same file name from different places share one path.
            return string.Format("{0}/{1}", _storagePath, GetFileName(url));
        }
        public string GetZipPath(string url)
        {
            string FileName = GetFileName(url);
            // Drops the text from the last dot on: intro.zip gives <root>/ZipOutPut/intro, and
            // a.b.zip gives <root>/ZipOutPut/a.b. A name with no dot makes Substring throw
            // ArgumentOutOfRangeException.
            return string.Format("{0}/{1}/{2}", _storagePath, subFolder, FileName.Substring(0, FileName.LastIndexOf(".")));
        }

        public void PrepareInteractiveScript(string url, QYIVGScriptModule.OnDownloadScritUnZipDelegate callback, bool fromLocal = false, bool storage = false, string md5 = null)
        {
            string strFileName = GetFileName(url);

            // With fromLocal, the existing storage entry is read instead of downloading; this path
            // bypasses both the in-flight map and the MD5 check.
            if (fromLocal && Directory.Exists(GetStoragePath(url)))
            {
                PrepareInteractiveScriptFromLocal(url, callback);
                return;
            }

            // A second request for the same file name while its download runs returns at once, and
            // its callback is never called.
            if (_dictDownloading.ContainsKey(strFileName) && _dictDownloading[strFileName] == false)
            {
                return;
            }

            if (!_dictDownloading.ContainsKey(strFileName))
            {
                _dictDownloading.Add(strFileName, false);
            }

            // Reports code 0 whenever decompression produced a result object, even if unzipping
            // failed; in that case data is null and errorCode may carry the reason.
            Action<InteractiveScriptData> DeCompressCallback = delegate (InteractiveScriptData interactiveScriptData)
            {
                if (interactiveScriptData != null)
                {
                    if (callback != null)
                    {
                        callback(0, interactiveScriptData.url, interactiveScriptData.data, interactiveScriptData.errorCode);
                    }
                }
            };
            // Clears the in-flight entry before branching, so a failed download can be retried;
            // failures report code 1 with no data.
            Action<int, string, byte[]> DownloadZipCallback = delegate (int arg1_ret, string arg2_url, byte[] arg3_zipBytes)
            {
                if (_dictDownloading.ContainsKey(GetFileName(arg2_url)))
                {
                    _dictDownloading.Remove(GetFileName(arg2_url));
                }
                if (arg1_ret == 0)
                {
                    DeCompress(arg2_url, arg3_zipBytes, DeCompressCallback);
                }
                else
                {
                    callback(1, arg2_url, null, EunZipError.None);
                }
            };

            if (!string.IsNullOrEmpty(md5))
            {
                // The expected md5 is compared with the MD5 of the URL's UTF-8 bytes, so the check
                // runs before any download starts.
                if (!string.Equals(MD5Utils.GetMD5(System.Text.Encoding.UTF8.GetBytes(url)), md5))
                {
                    // The in-flight entry added above is removed so the same file can be requested
                    // again.
                    _dictDownloading.Remove(strFileName);
                    callback(1, url, null, EunZipError.None);
                    LOGE(string.Format("md5验证失败 md5{0} Getmd5 {1}", md5, MD5Utils.GetMD5(System.Text.Encoding.UTF8.GetBytes(url))));
                    return;
                }
            }

            DownloadZip(url, storage, DownloadZipCallback);
        }

        public void PrepareReadfScript(string url, string fileName, bool needEncrypt, Action<int, string> callback)
        {
            // Only names ending in .json or .lua are read; any other name reports code 1 without
            // touching the disk.
            if (!fileName.EndsWith(".json") && !fileName.EndsWith(".lua"))
            {
                LOGE("只能读取文本" + fileName);
                callback(1, null);
                return;
            }
            string filePath = string.Format("{0}/{1}", GetZipPath(url), fileName);
            if (File.Exists(filePath))
            {
                byte[] bytes = File.ReadAllBytes(filePath);
                // With needEncrypt the bytes go through Encrypt, which returns an empty string on
                // failure. A bad key or a corrupt file therefore reports code 1, just like an
                // empty file.
                string result = needEncrypt ? Encrypt(bytes, key) : System.Text.Encoding.UTF8.GetString(bytes);
                if (!string.IsNullOrEmpty(result))
                {
                    callback(0, result);
                }
                else
                {
                    callback(1, null);
                }
            }
            else
            {
                LOGE("文件路径不存在" + filePath);
                callback(1, null);
            }
        }

        public T PrepareReadScriptFile<T>(string url, bool needEncrypt, string fileName)
        {
            if (!fileName.EndsWith(".json") && !fileName.EndsWith(".lua"))
            {
                LOGE("只能读取文本" + fileName);
                return default(T);
            }
            string filePath = string.Format("{0}/{1}", GetZipPath(url), fileName);

            if (File.Exists(filePath))
            {
                byte[] bytes = File.ReadAllBytes(filePath);

                string result = needEncrypt ? Encrypt(bytes, key) : System.Text.Encoding.UTF8.GetString(bytes);
                if (!string.IsNullOrEmpty(result))
                {
                    // ************只需要抓数据错误，不要因为这个错误影响主线流程下去******************
                    JsonSerializerSettings setting = new JsonSerializerSettings();
                    // Marking each error handled makes Json.NET log and skip bad members instead
                    // of throwing, so the returned object may be only partly filled.
                    setting.Error = (sender, args) =>
                        {
                            args.ErrorContext.Handled = true;
                            DordatorLog.LogError("PrepareReadScriptFile() DeserializeObject Error Message=" + args.ErrorContext.Error);
                        };
                    T data = JsonConvert.DeserializeObject<T>(result, setting);
                    return data;
                }
                else
                {
                    LOGE("文件内容为空" + fileName);
                    return default(T);
                }
            }
            else
            {
                LOGE("文件路径不存在" + filePath);
                return default(T);
            }
        }

        /// <summary>
        /// Reads an archive already in storage through ReadZipAndDecompress and reports code 0 with
        /// its file map; nothing is reported if the storage entry is missing.
        /// </summary>
        public void PrepareInteractiveScriptFromLocal(string url, QYIVGScriptModule.OnDownloadScritUnZipDelegate callback)
        {
            Action<InteractiveScriptData> DeCompressCallback = delegate (InteractiveScriptData interactiveScriptData)
            {
                if (interactiveScriptData != null)
                {
                    if (callback != null)
                    {
                        callback(0, interactiveScriptData.url, interactiveScriptData.data, interactiveScriptData.errorCode);
                    }
                }
            };
            ReadZipAndDecompress(url, DeCompressCallback);
        }

        private void ReadZipAndDecompress(string url, Action<InteractiveScriptData> callback)
        {
            LOG(string.Format("read InteractiveScriptData"));
            string storagePath = GetStoragePath(url);
            if (Directory.Exists(storagePath))
            {
                byte[] dataBytes = File.ReadAllBytes(storagePath);
                List<string> filePaths = new List<string>();
                // FileOperation.GetPath fills filePaths for the url, and each path becomes a file
                // name to directory entry. Dictionary.Add throws if two paths share a file name.
                FileOperation.GetPath(url, ref filePaths);
                Dictionary<string, string> dicReadData = new Dictionary<string, string>();
                foreach (string path in filePaths)
                {
                    dicReadData.Add(GetFileName(path), GetDirectoryName(path));
                }
                InteractiveScriptData interactiveScriptData = new InteractiveScriptData();
                interactiveScriptData.url = url;
                interactiveScriptData.data = dicReadData;
                callback(interactiveScriptData);
            }
        }

        private void DownloadZip(string url, bool storage, Action<int, string, byte[]> callback)
        {
            LOG(string.Format("DownloadZip:[{0}]", url));
            // Every failure, whether no result, a DownloadFailed status or empty data, reports
            // code 1 with null bytes; success reports 0 and the downloaded bytes.
            Action<System.Object> DownloadZipCallback = delegate (System.Object param)
            {
                LOG("DownloadZip.OnFinish");
                if (param == null)
                {
                    LOGE(string.Format("Download InteractiveScript Zip Failed.[param == null][{0}]", url));
                    callback(1, url, null);
                    return;
                }

                var resultData = ((WebClientService.DownLoadResultData)param);

                if (resultData.ret == WebClientService.DownloadResult.DownloadFailed)
                {
                    LOGE(string.Format("Download InteractiveScript Zip Failed.[DownloadResult.DownloadFailed][{0}]", url));
                    callback(1, url, null);
                    return;
                }
                if (resultData.data.Length <= 0)
                {
                    LOGE(string.Format("Download InteractiveScript Zip Failed.[data.Length <= 0][{0}]", url));
                    callback(1, url, null);
                    return;
                }
                if (callback != null)
                {
                    callback(0, url, resultData.data);
                }
            };
            // The task targets the archive's storage path at Resource priority; storage is passed
            // to the web client service unchanged.
            var task = new WebClientService.DownloadTask(url, GetStoragePath(url), WebClientService.DownloadPriority.Resource, DownloadZipCallback, storage);
            VRServiceManager.GetWebClientService().OnDownloadTask(task);
        }

        private void DeCompress(string url, byte[] data, Action<InteractiveScriptData> callback)
        {
            // Extraction runs on the TVAPI pool with the zip bytes as the task parameter; the
            // completion delegate receives the returned InteractiveScriptData as ret.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, (param) =>
            {
                LOG("decompress InteractiveScript");
                // Deleting the previous extraction folder first keeps files from an older archive
                // from surviving next to the new ones.
                StorageFileUtils.DeleteDir(GetZipPath(url));
                var unzip = new UnZipFloClass();
                var interactiveScriptData = new InteractiveScriptData();
                // Each call creates its own UnZipFloClass, so its internal map is not shared
                // between extractions.
                var resultInfo = unzip.unZipFile((byte[])param, GetZipPath(url), ref interactiveScriptData.errorCode);
                interactiveScriptData.url = url;
                interactiveScriptData.data = resultInfo;
                return interactiveScriptData;
            }
            , (handle, result, ret) =>
            {
                if (callback != null)
                {
                    callback(ret as InteractiveScriptData);
                }
            }
            , "DeCompressInteractiveScriptService::DeCompress"
            , data);
        }

        /// <summary>
        /// Builds a DES decryptor in ECB mode with PKCS7 padding, using the key's UTF-8 bytes as
        /// both key and IV, and returns the resulting bytes as UTF-8 text.
        /// </summary>
        public string Encrypt(byte[] byt, string key)
        {
            try
            {
                SymmetricAlgorithm sa = new DESCryptoServiceProvider();
                // DES takes an 8-byte key, so a key whose UTF-8 form has any other length throws
                // here and the method returns an empty string.
                sa.Key = Encoding.UTF8.GetBytes(key);
                sa.IV = Encoding.UTF8.GetBytes(key);
                sa.Mode = System.Security.Cryptography.CipherMode.ECB;
                sa.Padding = PaddingMode.PKCS7;
                ICryptoTransform ct = sa.CreateDecryptor();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
                cs.Write(byt, 0, byt.Length);
                cs.FlushFinalBlock();
                cs.Close();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                // Any failure, including bad padding from a wrong key, is logged and yields
                // string.Empty, which the read methods treat as a failed read.
                LOGE(ex.Message);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Extracts a zip held in memory into a folder and records, for each extracted file name, the
    /// archive directory it came from.
    /// </summary>
    public class UnZipFloClass
    {
        /// <summary>
        /// Cleared at the start of every unZipFile call and returned directly, so a later call on
        /// the same instance empties the map that an earlier caller holds.
        /// </summary>
        private Dictionary<string, string> saveInfo = new Dictionary<string, string>();

        public UnZipFloClass()
        {
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // Appending a separator to the normalized base stops a sibling such as out2 from
            // matching base out. An entry like ../x resolves outside the base and fails the
            // ordinal prefix test.
            string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        public Dictionary<string, string> unZipFile(byte[] sourceByte, string fileDir, ref EunZipError errorCode)
        {
            saveInfo.Clear();
            string strFileName = string.Empty;
            try
            {
                ZipInputStream zipStream = new ZipInputStream(new MemoryStream(sourceByte));
                ZipEntry ent;
                string fileR = fileDir;
                string strFilePath = string.Empty;

                // For each entry: skip it if it escapes fileDir, create its directory if it has
                // one, then stream the file data out. Entries that name only a directory create
                // the folder and write nothing.
                while ((ent = zipStream.GetNextEntry()) != null)
                {
                    strFilePath = Path.GetDirectoryName(ent.Name);

                    if (strFilePath.IndexOf("/") >= 0)
                    {
                        strFilePath = strFilePath.Substring(0, strFilePath.IndexOf("/") + 1);
                    }
                    string dirPath = Path.GetDirectoryName(ent.Name);

                    string fileName = Path.GetFileName(ent.Name);
                    if (!IsInsideDirectory(fileDir, string.Format("{0}/{1}", fileDir, ent.Name)))
                    {
                        DordatorLog.LogError("UnZipFloClass", "Entry outside output directory: " + ent.Name);
                        continue;
                    }
                    // Entry scripts/main.lua gives dirPath scripts, creates <fileDir>/scripts and
                    // writes main.lua there; a root entry readme.json goes straight into fileDir.
                    if (!string.IsNullOrEmpty(dirPath))
                    {
                        fileR = string.Format("{0}/{1}", fileDir, dirPath);
                        if (!Directory.Exists(fileR))
                        {
                            Directory.CreateDirectory(fileR);
                        }
                    }
                    else if (string.IsNullOrEmpty(dirPath) && !string.IsNullOrEmpty(fileName))
                    {
                        fileR = fileDir;
                        strFileName = fileName;
                    }

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        string strFileR = string.Format("{0}/{1}", fileR, fileName);
                        // An existing file is deleted before File.Create writes it again.
                        if (File.Exists(strFileR))
                        {
                            File.Delete(strFileR);
                        }
                        // The map is keyed by bare file name, so a second main.lua in another
                        // folder is logged and not recorded, though its file is still written.
                        if (!saveInfo.ContainsKey(fileName))
                        {
                            saveInfo.Add(fileName, dirPath);
                        }
                        else
                        {
                            DordatorLog.LogError("UnZipFloClass", "有重复的文件" + strFileR);
                        }
                        FileStream streamWriter = File.Create(strFileR);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        // Copies in 2048-byte chunks until Read returns 0 at the end of the
                        // current entry.
                        while (true)
                        {
                            size = zipStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else 
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                }
                zipStream.Close();
                return this.saveInfo;
            }
            catch (IOException ex)
            {
                DordatorLog.LogError("UnZipFloClass:IOException", ex.Message);
                // Only an IOException whose message mentions Disk full sets ErrorIO; every other
                // failure returns null and leaves errorCode as the caller passed it.
                if (ex.Message.Contains("Disk full"))
                {
                    errorCode = EunZipError.ErrorIO;
                }
                return null;
            }
            catch (Exception ex)
            {
                DordatorLog.LogError("UnZipFloClass", ex.Message);
                return null;
            }
        }
    }
}
