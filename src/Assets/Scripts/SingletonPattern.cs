/*
 * The instance property finds the scene's component on first access and caches it; it keeps
 * searching while none exists.
 */
using UnityEngine;

public class SingletonPattern : MonoBehaviour {
	
	static SingletonPattern m_instance;
	
	public static SingletonPattern instance { 
		get { 
			if(m_instance == null) m_instance = FindObjectOfType<SingletonPattern>();
			return m_instance; 
		}
	}
	
}
