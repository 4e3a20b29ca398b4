// Stand-in of the Unity engine: Resources, assets loaded by path from the resources folder (Headless.ResourcesPath).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	/// <summary>
	/// Paths are relative to Headless.ResourcesPath, without extension, matched without regard to case. Text
	/// and binary files load as TextAsset. Art is not shipped: a prefab, sprite, texture, sound or material
	/// that is asked for loads as a blank placeholder named after the path's last part; a missing TextAsset
	/// is null. The same path and type give the same object.
	/// </summary>
	public static class Resources {

		private static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance) {
			string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
			Object asset;
			if (_cache.TryGetValue(key, out asset) && asset) {
				return asset;
			}
			asset = LoadUncached(path, systemTypeInstance);
			if (asset != null) {
				_cache[key] = asset;
			}
			return asset;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object {
			return LoadAsync(path, typeof(T));
		}

		/// <summary>Loads at once; the request is done when a coroutine first waits for it.</summary>
		public static ResourceRequest LoadAsync(string path, Type type) {
			ResourceRequest request = new ResourceRequest();
			request._asset = Load(path, type);
			request.progress = 1f;
			request.isDone = true;
			return request;
		}

		private static Object LoadUncached(string path, Type type) {
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset) || type == typeof(Object)) {
				string file = FindFile(path);
				if (file != null) {
					return new TextAsset(name, File.ReadAllBytes(file));
				}
				if (type == typeof(TextAsset)) {
					return null;
				}
			}
			if (type == typeof(Sprite)) {
				return Sprite.Blank(name);
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) {
				Texture2D texture = new Texture2D(1, 1);
				texture.name = name;
				return texture;
			}
			if (type == typeof(AudioClip)) {
				return AudioClip.Blank(name);
			}
			if (type == typeof(Material)) {
				Material material = new Material(Shader.Find("Standard"));
				material.name = name;
				return material;
			}
			if (type == typeof(GameObject) || type == typeof(Object)) {
				GameObject prefab = new GameObject(name, true);
				Headless.BuildPrefab(path, prefab);
				return prefab;
			}
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) {
				return new GameObject(name, true).AddComponent(type);
			}
			return null;
		}

		/// <summary>The text or binary file at path (any of the text extensions), matching names without regard to case.</summary>
		private static string FindFile(string path) {
			string directory = Headless.ResourcesPath;
			if (!Directory.Exists(directory)) {
				return null;
			}
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++) {
				directory = FindEntry(Directory.GetDirectories(directory), parts[i], false);
				if (directory == null) {
					return null;
				}
			}
			return FindEntry(Directory.GetFiles(directory), parts[parts.Length - 1], true);
		}

		private static string FindEntry(string[] entries, string name, bool isFile) {
			foreach (string entry in entries) {
				string entryName = Path.GetFileName(entry);
				if (isFile) {
					string extension = Path.GetExtension(entry).ToLowerInvariant();
					if (Array.IndexOf(TextExtensions, extension) < 0) {
						continue;
					}
					entryName = Path.GetFileNameWithoutExtension(entry);
				}
				if (string.Equals(entryName, name, StringComparison.OrdinalIgnoreCase)) {
					return entry;
				}
			}
			return null;
		}

		internal static void Reset() {
			_cache.Clear();
		}
	}
}
