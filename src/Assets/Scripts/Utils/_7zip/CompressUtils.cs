/*
 * LZMA-compresses or decompresses files in place under the res folder of StreamingAssets, walking
 * it recursively. Compression picks .unity3d, .manifest and .meta files, writes name.iqzip and
 * deletes the source. Decompression turns each .iqzip back into its original name and deletes the
 * archive. Each compressed file holds 5 encoder property bytes, then the uncompressed length as 8
 * BitConverter bytes, then the LZMA stream, and both file methods rely on this layout.
 */
using System;
using System.IO;
using SevenZip.Compression.LZMA;
using UnityEngine;

namespace Assets.Scripts.Utils._7zip
{
    internal class CompressUtils
    {
        /// <summary>
        /// 文件压缩
        /// </summary>
        static void CompressFilesInDirectory()
        {
            DirectoryInfo direct = new DirectoryInfo(Application.streamingAssetsPath + "/res");//压缩目录
            ListFiles(direct, true);//从目录根目录开始遍历压缩
        }

        /// <summary>
        /// 文件解压
        /// </summary>
        static void DecompressFilesInDirectory()
        {
            DirectoryInfo direct = new DirectoryInfo(Application.streamingAssetsPath + "/res");//压缩目录
            ListFiles(direct, false);//从目录根目录开始遍历解压
        }

        /// <summary>
        /// 文件LZMA压缩函数
        /// </summary>
        /// <param name="inFile">源文件名及路径</param>
        /// <param name="outFile">压缩后文件名及路径</param>
        static void CompressFileLZMA(string inFile, string outFile)
        {
            // For a 1000-byte input, the output starts with 13 header bytes before the compressed
            // data.
            Encoder coder = new Encoder();
            FileStream input = new FileStream(inFile, FileMode.Open);
            FileStream output = new FileStream(outFile, FileMode.Create);

            // Write the encoder properties
            coder.WriteCoderProperties(output);

            // Write the decompressed file size.
            output.Write(BitConverter.GetBytes(input.Length), 0, 8);

            // Encode the file.
            coder.Code(input, output, input.Length, -1, null);
            output.Flush();
            output.Close();
            input.Close();
        }
        /// <summary>
        /// 文件LZMA解压函数
        /// </summary>
        /// <param name="inFile">解压文件名与路径</param>
        /// <param name="outFile">解压目标文件名与路径</param>
        static void DecompressFileLZMA(string inFile, string outFile)
        {
            Decoder coder = new Decoder();
            FileStream input = new FileStream(inFile, FileMode.Open);
            FileStream output = new FileStream(outFile, FileMode.Create);

            // Read the decoder properties
            byte[] properties = new byte[5];
            input.Read(properties, 0, 5);

            // Read in the decompress file size.
            byte[] fileLengthBytes = new byte[8];
            input.Read(fileLengthBytes, 0, 8);
            // The stored length tells the decoder how many bytes to produce, and the properties
            // must be set before Code runs.
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            coder.SetDecoderProperties(properties);
            coder.Code(input, output, input.Length, fileLength, null);
            output.Flush();
            output.Close();
            input.Close();
        }

        /// <summary>
        /// 递归遍历指定目录下的所有文件,并对这些文件进行解压缩
        /// </summary>
        /// <param name="info">所指定的目录</param>
        /// <param name="isCompress">是否进行压缩</param>
        public static void  ListFiles(FileSystemInfo info, bool isCompress)
        {
            // A missing path or a plain file returns without doing anything.
            if (!info.Exists)
            {
                return;
            }

            DirectoryInfo dir = info as DirectoryInfo;
            //不是目录
            if (dir == null)
            {
                return;
            }
            // GetFileSystemInfos returns an array taken before the loop, so .iqzip or restored
            // files created during the loop are not visited.
            FileSystemInfo[] files = dir.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i] as FileInfo;
                //是文件
                if (file != null)
                {
                    string inFilePath = file.FullName;

                    if (isCompress)
                    {
                        //压缩
                        if (file.Extension == ".unity3d" || file.Extension == ".manifest" || file.Extension == ".meta")
                        {
                            string outFilePath = file.FullName + ".iqzip";//压缩后文件命名
                            CompressFileLZMA(inFilePath, outFilePath);
                            // The source is deleted only after the archive has been written and
                            // closed.
                            File.Delete(inFilePath); //删除源文件
                        }
                    }
                    else
                    {
                        //解压
                        if (file.Extension == ".iqzip")
                        {
                            // For example, res/a.unity3d.iqzip becomes res/a.unity3d.
                            string outFilePath = file.FullName.Replace(".iqzip", string.Empty);
                            DecompressFileLZMA(inFilePath, outFilePath);
                            File.Delete(inFilePath); //删除源文件
                        }
                    }

                }
                //对于子目录，进行递归调用
                else
                {
                    // Subdirectories are processed depth-first, in the order they appear in the
                    // array.
                    ListFiles(files[i], isCompress);
                }
            }
        }
    }
}
