/*
 * Parses the bundle list from JSON, indexes each description by name, links each description to
 * the descriptions it depends on, and lets a variant-suffixed bundle answer for its base name. The
 * lookup dictionary is filled only by Parser, so GetDescription works on a manifest built through
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// The list of bundles (bundles.dat): {"bundles": [BundleDescription, ...]}, looked up by name.
    /// </summary>
    [Serializable]
    public class BundleManifest
    {
        [SerializeField]
        private BundleDescription[] bundles = new BundleDescription[0];

        /// <summary>
        /// Not serialized; Parser rebuilds it after JsonUtility fills bundles.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, BundleDescription> descriptions;

        /// <summary>
        /// With variants, a bundle named "name.variant" stands for "name", the first listed variant
        /// first.
        /// </summary>
        public static BundleManifest Parser(string text, List<string> variants)
        {
            BundleManifest manifest = JsonUtility.FromJson<BundleManifest>(text);
            manifest.descriptions = new Dictionary<string, BundleDescription>();
            foreach (BundleDescription description in manifest.bundles)
            {
                manifest.descriptions[description.Name] = description;
            }
            foreach (BundleDescription description in manifest.bundles)
            {
                foreach (string dependency in description.Dependencies)
                {
                    // The indexer throws KeyNotFoundException when a dependency name is not among
                    // the listed bundles.
                    description.AddDependency(manifest.descriptions[dependency]);
                }
            }
            if (variants != null)
            {
                // Variants run last to first so earlier ones overwrite later: with ["hd","sd"],
                // "ui" maps to ui.sd, then to ui.hd.
                for (int i = variants.Count - 1; i >= 0; i--)
                {
                    foreach (BundleDescription description in manifest.bundles)
                    {
                        if (description.Name.EndsWith("." + variants[i]))
                        {
                            // Drops the dot and the variant: "ui.hd" has length 5, and 5 - 2 - 1 =
                            // 2 gives "ui".
                            string name = description.Name.Substring(0, description.Name.Length - variants[i].Length - 1);
                            manifest.descriptions[name] = description;
                        }
                    }
                }
            }
            return manifest;
        }

        /// <summary>
        /// The description of a bundle by its lower-case name, or null.
        /// </summary>
        public BundleDescription GetDescription(string name)
        {
            BundleDescription description;
            descriptions.TryGetValue(name, out description);
            return description;
        }
    }
}
