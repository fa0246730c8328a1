/*
 * Copies the six back attach points of one character's VisEquipment onto another character.
 * createPrefabContainer builds a persistent root that holds an inactive container. AttachBuild
 * then clones each source attach object into that container through cloneMe, which also copies
 * mesh materials by renderer name. AddAttach moves each clone under the target transform that has
 * the same name as the source attach's parent, and the results replace the target VisEquipment's
 * back attach fields. createPrefabContainer must run first, because cloneMe instantiates under
 * PrefabContainer.
 */
using UnityEngine;


namespace LorvoRa.Monsters
{
    public class AttachBuilder
    {

        /// <summary>
        /// Static, so every instance shares one container. Calling createPrefabContainer again
        /// replaces both references, and the earlier root stays in the scene.
        /// </summary>
        public static GameObject RootObject;
        public static GameObject PrefabContainer;

        public void createPrefabContainer()
        {
            RootObject = new GameObject("_ValheimReforgedRoot");
            Object.DontDestroyOnLoad(RootObject);

            PrefabContainer = new GameObject("Prefabs");
            PrefabContainer.transform.parent = RootObject.transform;
            // The container is inactive, so a clone that cloneMe activates stays hidden until
            // AddAttach moves it under a target bone. A clone with no matching bone stays here.
            PrefabContainer.SetActive(false);
        }
        
        
        private GameObject cloneMe(GameObject source, string name)
        {
            GameObject myClone = Object.Instantiate(source, PrefabContainer.transform);
            myClone.name = name;

            myClone = fixMaterials(myClone, source);
            myClone.SetActive(true);
            return myClone;
        }
        
        /// <summary>
        /// For each source renderer, the first clone renderer with the same name receives the
        /// source's shared materials. Clone renderers with unmatched or duplicate names keep their
        /// own materials.
        /// </summary>
        private static GameObject fixMaterials(GameObject clone, GameObject source)
        {
            foreach (MeshRenderer sourceMeshRenderer in source.GetComponentsInChildren<MeshRenderer>())
            {
                foreach (MeshRenderer cloneMeshRenderer in clone.GetComponentsInChildren<MeshRenderer>())
                {
                    if (sourceMeshRenderer.name != cloneMeshRenderer.name) continue;
                    cloneMeshRenderer.materials = sourceMeshRenderer.sharedMaterials;
                    cloneMeshRenderer.sharedMaterials = sourceMeshRenderer.sharedMaterials;
                    break;
                }
            }

            return clone;
        }
        
        
        /// <summary>
        /// Both objects need a VisEquipment, and the source needs all six back attach transforms
        /// set. If one is missing, the method throws before any target field is assigned.
        /// </summary>
        public void AttachBuild(GameObject from, GameObject to)
        {
            var sourceVisEquip = from.GetComponent<VisEquipment>();

            var cloneAtgeirParent = cloneMe(sourceVisEquip.m_backAtgeir.gameObject,
                sourceVisEquip.m_backAtgeir.name);
            var cloneBackBowParent = cloneMe(sourceVisEquip.m_backBow.gameObject,
                sourceVisEquip.m_backBow.name);
            var cloneBackMeleeParent = cloneMe(sourceVisEquip.m_backMelee.gameObject,
                sourceVisEquip.m_backMelee.name);
            var cloneBackShieldParent = cloneMe(sourceVisEquip.m_backShield.gameObject,
                sourceVisEquip.m_backShield.name);
            var cloneBackToolParent = cloneMe(sourceVisEquip.m_backTool.gameObject,
                sourceVisEquip.m_backTool.name);
            var cloneBackTwoHandedMeleeParent = cloneMe(sourceVisEquip.m_backTwohandedMelee.gameObject,
                sourceVisEquip.m_backTwohandedMelee.name);

            var targetVisEquipment = to.GetComponent<VisEquipment>();

            // The target bone is found by the name of the source attach's parent, so each attach
            // lands under the like-named bone of the target skeleton. If there is no such bone,
            // the field becomes null.
            targetVisEquipment.m_backAtgeir = AddAttach(cloneAtgeirParent, to,
                sourceVisEquip.m_backAtgeir.parent.name);
            targetVisEquipment.m_backBow = AddAttach(cloneBackBowParent, to,
                sourceVisEquip.m_backBow.parent.name);
            targetVisEquipment.m_backMelee = AddAttach(cloneBackMeleeParent, to,
                sourceVisEquip.m_backMelee.parent.name);
            targetVisEquipment.m_backShield = AddAttach(cloneBackShieldParent, to,
                sourceVisEquip.m_backShield.parent.name);
            targetVisEquipment.m_backTool = AddAttach(cloneBackToolParent, to,
                sourceVisEquip.m_backTool.parent.name);
            targetVisEquipment.m_backTwohandedMelee = AddAttach(cloneBackTwoHandedMeleeParent, to,
                sourceVisEquip.m_backTwohandedMelee.parent.name);
        }
        
        /// <summary>
        /// SetParent with a single argument keeps the clone's world position rather than its local
        /// offset.
        /// </summary>
        private Transform AddAttach(GameObject attach, GameObject to, string parentAttachName)
        {
            var attachParent = FindAttachParentInTarget(to, parentAttachName);
            if (attachParent != null)
            {
                attach.transform.SetParent(attachParent);
                return attach.transform;
            }
            return null;
        }
        
        /// <summary>
        /// Matches the first transform of that name at any depth below the target, as skeleton
        /// bones are nested.
        /// </summary>
        private Transform FindAttachParentInTarget(GameObject target, string name)
        {
            // Passing true also searches inactive objects. The result is null when nothing
            // matches.
            return target.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);
        }
    }
}
