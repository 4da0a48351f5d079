/*
 * Fills a path with collectables on Awake. It measures the path with iTween and places a randomly
 * chosen prefab every gap units along it, raised by height. Each item is registered with
 * SectionScore before the list is marked complete. CleanPath destroys everything under
 * diamondsRoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiamondsPath : MonoBehaviour
{
    public List<GameObject> collectionPrefabs;
    public Transform pathRoot;
    public Transform diamondsRoot;
    public float gap = 1f;
    public float maxOffset = 5f;
    public bool isDynamic;
    public float height;
    public SectionScore sectionScore;
    
    [HideInInspector]
    public List<Transform> path;
    private float pathLength;
    private int lottery;
    
    void Awake()
    {
        Distribute();
    }

    public void Distribute()
    {
        pathLength = iTween.PathLength(path.ToArray());
       
        // A length of 10.4 with gap 1 gives 10 items at distances 0 to 9. Each distance is
        // remapped to a fraction of the path, so the last item sits at about 0.87.
        int howManyShouldIPlace = Mathf.RoundToInt(pathLength / gap);
        
        if (isDynamic)
        {
            lottery = Random.Range(-1, 2);
        } else
        {
            lottery = 0;
        }

        for (int i = 0; i < howManyShouldIPlace; i++)
        {                
            int randomIndex;
            randomIndex = Random.Range(0, collectionPrefabs.Count);
            
            GameObject diamond = Instantiate(collectionPrefabs[randomIndex]) as GameObject;
            diamond.transform.parent = diamondsRoot;    
            
            diamond.name = i.ToString();
            float distance = i * gap;
            Vector3 position = iTween.PointOnPath(path.ToArray(), distance.Remap(0, pathLength, 0, 1) );
            diamond.transform.position = new Vector3( position.x, position.y + height, position.z);	

            sectionScore.AddPresent(diamond);
        }
        
        sectionScore.listComplete = true;
    }
    
    public void CleanPath() 
    {
        // Loops backwards because destroying a child shifts the indices of the children after it.
        for (int i = diamondsRoot.childCount - 1; i >= 0; i--) 
        {
            DestroyImmediate(diamondsRoot.GetChild (i).gameObject);       
        }       
    }
    
    void OnDrawGizmos() {
    }
}
