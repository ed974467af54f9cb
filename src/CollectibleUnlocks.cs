/*
 * Holds per-category lists of unlock keys, read through a lazy static Instance from the component
 * on the CollectibleUnlocks prefab in Resources.
 */
using UnityEngine;
 
[System.Serializable]
public class MultiStringArrayCollectible  {
  public string[] stringArray = new string[0];
    public string this [int index]
    {
        get { return stringArray[index]; }
        set { stringArray[index] = value; }
    }
 
    public int Length
    {
        get { return (stringArray.Length); }
    }
 
    public long LongLength
    {
        get { return (stringArray.LongLength); }
    }
}
 
public class CollectibleUnlocks : MonoBehaviour {
  private static CollectibleUnlocks m_instance = null;
  public static CollectibleUnlocks Instance
  {
		get
 		{
			if(m_instance == null)
			{
				GameObject prefab = Resources.Load("CollectibleUnlocks") as GameObject;
				// Uses the component on the prefab asset itself; nothing is instantiated into the
				// scene.
				m_instance = prefab.GetComponent<CollectibleUnlocks>();
			}
			
      		return m_instance;
   		}
  }
  
  /// <summary>
  /// UnlockableCrate indexes this by its UnlockItemType value: 0 Swatter, 1 Zapper, 2 Suits.
  /// </summary>
  public MultiStringArrayCollectible[] m_multiString;
}
