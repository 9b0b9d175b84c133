/*
 * Pools template copies the same way, but Get returns each copy's component T. Two index-aligned
 * lists are kept: gobjects holds the copies for active checks, and objects holds T, looked up once
 * per copy. An entry in objects is null when the template has no T.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GOStack<T> where T : Component
{
    private List<T> objects = new List<T>();
    private List<GameObject> gobjects = new List<GameObject>();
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
            GameObject go = GameObject.Instantiate(template);
            gobjects.Add(go);
            go.SetActive(false);
            objects.Add(go.GetComponent<T>());
            if(temp != null)
                go.transform.SetParent(temp.transform);
        }
    }

    public void Reset()
    {
        for(int i = 0; i<objects.Count; i++)
        {
            gobjects[i].SetActive(false);
        }
    }

    public T Get()
    {
        // The loop runs to objects.Count but indexes gobjects; both lists grow together in the
        // constructor and in Get, so the counts match.
        for(int i = 0; i<objects.Count; i++)
        {
            if(gobjects[i].activeSelf == false)
            {
                return objects[i];
            }
        }
        GameObject go = GameObject.Instantiate(template);
        gobjects.Add(go);
        objects.Add(go.GetComponent<T>());
        if (temp != null)
            gobjects[gobjects.Count - 1].transform.SetParent(temp.transform);
        return objects[objects.Count - 1];
    }
}
