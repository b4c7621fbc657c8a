/*
 * Describes one asset bundle: its name, extension, content hash, CRC, size and the names of the
 * bundles it depends on, and derives file names from these. Dependencies exist twice. The name
 * strings are serialized, while the linked descriptions added with AddDependency are not and must
 * be linked again after loading. GetAllDependencies flattens the linked graph once and caches it.
 * ISerializable support stores the plain fields and the dependency names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace Albenor.Commons.Bundles
{
    [Serializable]
    public class BundleDescription : ISerializable
    {
        /// <summary>
        /// Shared by every instance to compute HashName.
        /// </summary>
        private static MD5 md5 = new MD5CryptoServiceProvider();

        private static string DEFAULT_EXTENSION = "unity3d";
        private static string DEFAULT_HASH = "00000000000000000000000000000000";

        //资源包名称
        [SerializeField]
        protected string name;

        //扩展名
        [SerializeField]
        protected string extension;

        //文件大小
        [SerializeField]
        protected long size;

        //HASH
        [SerializeField]
        protected string hash;

        //CRC
        [SerializeField]
        protected uint crc;

        //依赖的AB包
        [SerializeField]
        protected List<string> dependencies;

        //依赖的AB包描述
        [NonSerialized]
        protected List<BundleDescription> directDependencies;

        [NonSerialized]
        protected List<BundleDescription> allDependencies;

        public BundleDescription(string name)
            : this(name, DEFAULT_EXTENSION, DEFAULT_HASH, 0)
        {
        }

        public BundleDescription(string name, string extension)
            : this(name, extension, DEFAULT_HASH, 0)
        {
        }

        public BundleDescription(string name, string hash, uint crc)
            : this(name, DEFAULT_EXTENSION, hash, crc)
        {
        }

        public BundleDescription(string name, string extension, string hash, uint crc)
            : this(name, extension, hash, crc, 0)
        {
        }

        /// <summary>
        /// Every other constructor ends here, with size defaulting to 0 and both dependency lists
        /// starting empty. allDependencies stays null until it is first asked for.
        /// </summary>
        public BundleDescription(string name, string extension, string hash, uint crc, long size)
        {
            this.name = name;
            this.extension = extension;
            this.hash = hash.ToString();
            this.crc = crc;
            this.size = size;

            this.dependencies = new List<string>();
            this.directDependencies = new List<BundleDescription>();
        }

        /// <summary>
        /// Used by serialization. Only the dependency names are restored, not the linked
        /// descriptions, so AddDependency has to be called again.
        /// </summary>
        protected BundleDescription(SerializationInfo info, StreamingContext context)
        {
            this.name = info.GetString("name");
            this.extension = info.GetString("extension");
            this.hash = info.GetString("hash");

            this.crc = info.GetUInt32("crc");
            this.size = info.GetUInt32("size");

            this.dependencies = new List<string>();
            this.directDependencies = new List<BundleDescription>();

            string[] depends = (string[])info.GetValue("dependencies", typeof(string[]));
            if (depends != null && depends.Length > 0)
            {
                this.dependencies.AddRange(depends);
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("name", this.name);
            info.AddValue("extension", this.extension);
            info.AddValue("hash", this.hash);

            info.AddValue("crc", this.crc);
            info.AddValue("size", this.size);

            info.AddValue("dependencies", this.dependencies.ToArray());
        }

        /// <summary>
        /// Falls back to a new empty list whenever the field is null, so AddDependency and
        /// GetDirectDependencies never see null.
        /// </summary>
        protected virtual List<BundleDescription> DirectDependencies
        {
            get { return directDependencies = directDependencies ?? new List<BundleDescription>(); }
        }

        public string Name { get { return name; } }

        public string Extension { get { return extension; } }

        public string Hash { get { return hash; } }

        public uint CRC { get { return crc; } }

        public long Size { get { return size; } }

        /// <summary>
        /// E.g. name "ui/main" with extension "unity3d" gives "ui/main.unity3d".
        /// </summary>
        public string Filename
        {
            get
            {
                StringBuilder sb = new StringBuilder(name);
                sb.Append(".").Append(extension);
                return sb.ToString();
            }
        }

        /// <summary>
        /// MD5 of the name's ASCII bytes, as 32 lowercase hex characters with the dashes
        /// BitConverter inserts removed. It depends on the name only, not on the content.
        /// </summary>
        public string HashName
        {
            get
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(name))).Replace("-", "").ToLower();
            }
        }

        public string HashNameWithExtension
        {
            get
            {
                return HashName + "." + extension;
            }
        }

        /// <summary>
        /// Combines the name digest, the content hash and the CRC as digest_hash_crc.extension, so
        /// a changed bundle gets a new file name. BundleLoader appends this to its root to form the
        /// URL, and BundleFileUtil looks files up by it.
        /// </summary>
        public string UniqueFullName
        {
            get
            {
                StringBuilder sb = new StringBuilder(HashName);
                sb.Append("_").Append(hash);
                sb.Append("_").Append(crc);
                sb.Append(".").Append(extension);
                return sb.ToString();
            }
        }

        public List<string> Dependencies { get { return dependencies; } }

        /// <summary>
        /// Ignores a description already in the list, compared with Equals.
        /// </summary>
        public void AddDependency(BundleDescription description)
        {
            List<BundleDescription> list = this.DirectDependencies;
            if (!list.Contains(description))
            {
                list.Add(description);
            }

        }

        public IList<BundleDescription> GetDirectDependencies()
        {
            return DirectDependencies.AsReadOnly();
        }

        /// <summary>
        /// Depth-first flattening: each direct dependency, then that dependency's own transitive
        /// list, skipping duplicates and this description itself. E.g. A linked to B, where B links
        /// C, gives A the list B, C. The list is built on the first call and cached, so all links
        /// have to be added before it.
        /// </summary>
        public IList<BundleDescription> GetAllDependencies()
        {
            if (allDependencies == null)
            {
                allDependencies = new List<BundleDescription>();
                foreach (BundleDescription dependency in this.DirectDependencies)
                {
                    if (!allDependencies.Contains(dependency))
                    {
                        allDependencies.Add(dependency);
                    }
                    foreach (BundleDescription child in dependency.GetAllDependencies())
                    {
                        if (!allDependencies.Contains(child) && !child.Equals(this))
                        {
                            allDependencies.Add(child);
                        }
                    }
                }
            }
            return allDependencies.AsReadOnly();
        }

        /// <summary>
        /// JsonUtility writes only the SerializeField fields, so linked dependencies are left out.
        /// </summary>
        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public override string ToString()
        {
            return ToJson();
        }
    }
}
