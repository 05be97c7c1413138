/*
 * Keeps up to eight Materials loaded from Resources, looked up by name through two parallel lists.
 * getTexture returns the cached entry or loads it. A load evicts the earliest entry when the cache
 * is full, and an unload removes both list entries and unloads the asset.
 */
using UnityEngine;
using System.Collections.Generic;

//rudimentary texture cache, don't use if not needed.
public class TextureCache : MonoBehaviour {
	
	/// <summary>
	/// textures and texNames must stay index-aligned. Every add and remove touches both lists.
	/// </summary>
	public static List<Material> textures = new List<Material>();
	public static List<string> texNames = new List<string>();
	public const int cacheMax = 8;
	
	public static void unloadUnused() { }
	public static void cleanMemory() { }
	
	public static bool hasCached(string inString){ 
		return (indexOf(inString) > -1);
	}
	
	public static Material getTexture(string inString) { 
		if (hasCached(inString)){
			return textures[indexOf (inString)];
		} else {
			return loadtexture (inString);
		}
	}
	
	/// <summary>
	/// A linear scan where the last match wins; it returns -1 when the name is absent.
	/// </summary>
	private static int indexOf(string inString){
		int i = -1;
		for (int j = 0; j < texNames.Count; j++){
			if (texNames[j] == inString){
				i = j;
			}
		}
		return i;
	}
	
	public static Material loadtexture(string inString) {
		// Reloading a cached name removes it first, so it moves to the end and becomes the newest
		// entry.
		if (hasCached(inString)){
			unloadTexture(inString);
		}
		
		// With eight entries cached, loading a ninth drops index 0, which is the oldest load.
		if (textures.Count == cacheMax){
			unloadTextureIndex(0);
		}
		
		Material loadedMat = (Material)Resources.Load(inString, typeof(Material));
		textures.Add(loadedMat);
		texNames.Add(inString);
		return loadedMat;
	}
	
	public static void unloadTexture(string inString) { 
		int i = indexOf (inString);
		
		if (i == -1){
			Debug.LogError ("TextureCache: Can't unload nonexistant texture '" + inString + "', doing nothing.");
			return ;
		} else {
			unloadTextureIndex(i);
		}
	}
	
	private static void unloadTextureIndex(int index) {
		Material mat = textures[index];
		textures.RemoveAt(index);
		texNames.RemoveAt(index);
		Resources.UnloadAsset(mat);
		mat = null;
		cleanMemory();
	}
}
