/*
 * A scene-persistent singleton that caches textures loaded from Resources under "AnimalTextures/",
 * keyed by name. When the cache grows beyond m_texturePoolSize, it unloads the entry requested
 * longest ago. After enough evictions it also asks Unity to unload unused assets.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class AnimalTextureFactory : MonoBehaviour {

	private static AnimalTextureFactory m_instance;

	// key is animal type
	private Dictionary<string, TextureCacheEntry> m_texturePool;

	public int m_texturePoolSize;

	private int m_textureDeletionCount = 0;

	public static AnimalTextureFactory Instance {
		get { return m_instance; }
	}

	void Awake() {
		DontDestroyOnLoad( this );

		if ( m_instance != null ) {
			Destroy( gameObject );
			throw new UnityException( "AnimalTextureFactory.Awake() is called second time" );
		}

		m_instance = this;
		m_texturePool = new Dictionary<string, TextureCacheEntry>();
	}

	public
	Texture2D CreateTexture( string animalName ) {
		Texture2D result = null;

		// A hit refreshes the entry's request time. An entry holding a null texture falls through
		// and is loaded again.
		if ( m_texturePool.ContainsKey( animalName ) ) {
			result = m_texturePool[animalName].Texture;
			m_texturePool[animalName].LastTimeRequested = DateTime.Now;
		}

		if ( result != null ) {
			return result;
		}

		var loadedTexture = (Texture2D)Resources.Load( "AnimalTextures/" + animalName );
		m_texturePool[animalName] = new TextureCacheEntry() {
			Texture = loadedTexture,
			LastTimeRequested = DateTime.Now
		};

		// Eviction runs after the insert, so the pool briefly holds one entry over its size. With
		// `<=`, ties go to the entry enumerated last.
		if ( m_texturePool.Count > m_texturePoolSize ) {
			DateTime earliestDate = DateTime.Now;
			string earliestKey = null;

			foreach ( var entry in m_texturePool ) {
				if ( entry.Value.LastTimeRequested <= earliestDate ) {
					earliestDate = entry.Value.LastTimeRequested;
					earliestKey = entry.Key;
				}
			}

			if ( earliestKey != null ) {
				Resources.UnloadAsset( m_texturePool[earliestKey].Texture );
				m_texturePool.Remove( earliestKey );

				m_textureDeletionCount++;
				// For example, with a pool size of 10, UnloadUnusedAssets runs on the 21st
				// eviction and the counter restarts.
				if ( m_textureDeletionCount > ( m_texturePoolSize * 2 ) ) {
					Resources.UnloadUnusedAssets();
					m_textureDeletionCount = 0;
				}
			}
		}

		return loadedTexture;
	}

	// Careful with this one, FOR DEBUG purposes only!!!
	public
	void UnloadAllTexturesForcefully() {
		m_textureDeletionCount = 0;
		foreach ( string key in m_texturePool.Keys ) {
			Resources.UnloadAsset( m_texturePool[key].Texture );
		}
		// The dictionary is cleared only after the loop, because removing keys while enumerating
		// them would throw.
		m_texturePool.Clear();
		Resources.UnloadUnusedAssets();
	}

	#region TextureCacheEntry class
	private class TextureCacheEntry {
		public Texture2D Texture { get; set; }
		public DateTime LastTimeRequested { get; set; }
	}
	#endregion
}
