using UnityEngine;

public class PlayerEquipment : MonoBehaviour
{
    public string targetName;
    public bool isTutorial;

    private GameObject target;

    public bool isCopyBones = true;

    // Use this for initialization
    void Start()
    {
        // In tutorial mode no lookup happens, so the target must already have been supplied
        // through SetTarget before Start runs.
        if (!isTutorial)
        {
            target = GameObject.Find(targetName);
        }

        // With bone copying, this object's skin is rebound to the target's skeleton. Otherwise the
        // object is simply parented to the target.
        if (isCopyBones)
        {
            SkinnedMeshRenderer targetSkin = target.GetComponent<SkinnedMeshRenderer>();
            Transform[] targetBones = new Transform[targetSkin.bones.Length];

            for (int i = 0; i < targetSkin.bones.Length; i++)
            {
                targetBones[i] = targetSkin.bones[i];
            }

            SkinnedMeshRenderer myBones = this.gameObject.GetComponent<SkinnedMeshRenderer>();
            Transform[] myUpdatedBones = new Transform[myBones.bones.Length];

            // Each of this mesh's bones is matched by name to the first target bone with that
            // name. A bone with no match is left null.
            for (int i = 0; i < myBones.bones.Length; i++)
            {
                GameObject bone = myBones.bones[i].gameObject;
                for (int j = 0; j < targetBones.Length; j++)
                {
                    GameObject tBone = targetBones[j].gameObject;
                    if (bone.name == tBone.name)
                    {
                        myUpdatedBones[i] = targetBones[j];
                        break;
                    }
                }
            }

            // The rebinding only takes effect once the whole array is assigned back to the
            // renderer.
            myBones.bones = myUpdatedBones;
        }
        else
        {
            // Resetting the local transform makes the object sit exactly at the target's origin,
            // with its rotation and unit scale.
            transform.parent = target.transform;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Start reads the target only once, so calling this after Start does not rebind anything.
    /// </summary>
    public void SetTarget(GameObject _target)
    {
        target = _target;
    }
}
