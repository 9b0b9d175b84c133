/*
 * Pools inactive copies of a template GameObject, parented under the given object or else under
 * one named TempObjects. Get returns the first inactive copy, or instantiates another when none is
 * free. A returned copy counts as free until the caller activates it. Reset deactivates all
 * copies.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class GOStack
{
    private List<GameObject> objects = new List<GameObject>();
    private GameObject template;

    public GameObject temp;

    public GOStack(GameObject template, int size = 20, GameObject parent = null)
    {
        if (parent == null)
            temp = GameObject.Find("TempObjects");
        else
            temp = parent;

        this.template = template;
        for (int i = 0; i < size; i++)
        {
            objects.Add(GameObject.Instantiate(template));
            objects[i].SetActive(false);
            if(temp != null)
                objects[i].transform.SetParent(temp.transform);
        }
    }

    public void Reset()
    {
        for(int i = 0; i<objects.Count; i++)
        {
            objects[i].SetActive(false);
        }
    }

    public GameObject Get()
    {
        for(int i = 0; i<objects.Count; i++)
        {
            if(objects[i].activeSelf == false)
            {
                return objects[i];
            }
        }
        // The new copy is not deactivated, so it keeps the template's active state.
        objects.Add(GameObject.Instantiate(template));
        if (temp != null)
            objects[objects.Count - 1].transform.SetParent(temp.transform);
        return objects[objects.Count - 1];
    }
}
