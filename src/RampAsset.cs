/*
 * Editor-creatable asset holding a gradient, a size and two flags.
 */
using UnityEngine;

[CreateAssetMenu]
public class RampAsset : ScriptableObject
{
    public bool up;
    public Gradient gradient = new Gradient();
    public int size = 16;
    public bool overwriteExisting = true;

}
