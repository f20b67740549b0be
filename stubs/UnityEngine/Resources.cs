// Stand-in for the Unity engine's Resources, which cannot run here: it reads the project's own
// text asset files (Unity's YAML) from the Resources folder beside the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using YamlDotNet.RepresentationModel;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// The asset at a path without its extension, the same one each time; null when there is
        /// none.
        /// </summary>
        public static Object Load(string path)
        {
            if (_assets.TryGetValue(Folder(path), out Object asset)) return asset;
            string file = Directory.GetFiles(Folder(Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : LoadFile(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Directory.GetFiles(Folder(path)).OrderBy(file => file).Select(LoadFile).OfType<T>().ToArray();
        }

        private static string Folder(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", path);
        }

        /// <summary>
        /// Keeps each asset under its path without the extension, so Load finds it again without
        /// searching the folder.
        /// </summary>
        private static Object LoadFile(string file)
        {
            string key = Path.ChangeExtension(file, null);
            if (!_assets.ContainsKey(key))
            {
                _assets[key] = Parse(file);
            }
            return _assets[key];
        }

        /// <summary>
        /// Builds the file's first object, with the components and children that follow it. Reads
        /// only the fields that these files use: a document names its object before those that
        /// refer to it.
        /// </summary>
        private static Object Parse(string file)
        {
            YamlStream yaml = new YamlStream();
            yaml.Load(new StringReader(File.ReadAllText(file)));
            Dictionary<string, Object> objects = new Dictionary<string, Object>();
            Object first = null;
            foreach (YamlDocument document in yaml.Documents)
            {
                YamlMappingNode root = (YamlMappingNode)document.RootNode;
                YamlMappingNode body = (YamlMappingNode)root.Children.Values.First();
                GameObject owner = (GameObject)Find(objects, body, "m_GameObject");
                Object created = null;
                // The class id ends the tag, as in !u!1.
                switch (root.Tag.Value.Split(':').Last())
                {
                    case "1":
                        created = new GameObject(Field(body, "m_Name"), false);
                        break;
                    case "4":
                        created = owner.transform;
                        Transform father = (Transform)Find(objects, body, "m_Father");
                        if (father) owner.transform.SetParent(father);
                        break;
                    case "21":
                        created = new Material { name = Field(body, "m_Name") };
                        break;
                    case "23":
                        owner.AddComponent<Renderer>();
                        break;
                    case "114":
                        string[] script = Field(body, "m_EditorClassIdentifier").Split("::");
                        owner.AddComponent(Type.GetType(script[1] + ", " + script[0], true));
                        break;
                    case "212":
                        owner.AddComponent<SpriteRenderer>().sprite = GetSprite(body);
                        break;
                }
                if (created != null)
                {
                    objects[root.Anchor.Value] = created;
                    first ??= created;
                }
            }
            return first;
        }

        private static string Field(YamlMappingNode body, string key)
        {
            return body.Children.TryGetValue(key, out YamlNode node) ? node.ToString() : null;
        }

        /// <summary>
        /// The object that a field's {fileID: N} names in this file, or null.
        /// </summary>
        private static Object Find(Dictionary<string, Object> objects, YamlMappingNode body, string key)
        {
            return body.Children.TryGetValue(key, out YamlNode node) ? objects.GetValueOrDefault(node["fileID"].ToString()) : null;
        }

        /// <summary>
        /// One Sprite for each distinct sprite reference; null when there is none.
        /// </summary>
        private static Sprite GetSprite(YamlMappingNode body)
        {
            string reference = Field(body, "m_Sprite");
            if (reference == null) return null;
            if (!_sprites.ContainsKey(reference))
            {
                _sprites[reference] = new Sprite();
            }
            return _sprites[reference];
        }
    }
}
