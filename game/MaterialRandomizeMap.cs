/*
 * Once, at Start, assigns one texture chosen at random from textures to the named property of
 * material matID; the integer Random.Range excludes its upper bound, so any index it returns is
 * within the array.
 */
using UnityEngine;


[System.Serializable]
public class MaterialRandomizeMap : MonoBehaviour {

    public int matID;
    public string propertyName;

    public Texture[] textures;

    public virtual void  Start (){
        renderer.materials[matID].SetTexture(propertyName, textures[Random.Range(0, textures.Length)]);
    }
}
