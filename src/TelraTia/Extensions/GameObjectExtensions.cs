/*
 * Extension methods on GameObject that search ancestors for an enabled component and push changes
 * down a hierarchy: shader swaps, colour, alpha and texture edits on every Renderer's materials,
 * and layer changes. The material methods recurse into all children before handling the object
 * itself.
 */
using UnityEngine;

namespace TelraTia.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Works like getComponentInParent but goes back each parent until it finds or returns null.
        /// </summary>
        public static T GetComponentInParent<T>(this GameObject self) where T : Component
        {
            // The search starts at the parent, so a component on self is never returned.
            Transform parent = self.transform.parent;
            UnityEngine.Object component = null;
            // Keeps climbing while nothing was found at the current level or the found component
            // is disabled; each step overwrites component with the next ancestor's result.
            while (parent != null && (component == null || (component is Behaviour && !((Behaviour)component).enabled)))
            {
                component = parent.GetComponent(typeof(T));
                parent = parent.parent;
            }

            return (component is Behaviour && !((Behaviour)component).enabled) ? null : component as T;
        }

        /// <summary>
        /// Goes through children and replaces all the original shaders with the new shader.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="originalShader"></param>
        /// <param name="newShader"></param>
        public static void ReplaceShader(this GameObject self, Shader originalShader, Shader newShader)
        {
            for (int i = 0; i < self.transform.childCount; i++)
                ReplaceShader(self.transform.GetChild(i).gameObject, originalShader, newShader);

            Renderer _renderer = self.GetComponent<Renderer>();

            if (_renderer != null)
            {
            
                // Reading Renderer.materials gives this renderer its own material instances, so
                // the shared material assets and other renderers are not changed.
                Material[] materials = _renderer.materials;
                for (int i = 0; i < materials.Length; ++i)
                {
                    // Only materials whose shader is the same Shader reference as originalShader
                    // are changed.
                    if (materials[i].shader == originalShader)
                        materials[i].shader = newShader;
                }
            }
        }

        /// <summary>
        /// Goes through children and replaces all the colors here with the new color, if it contains a color property.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="color"></param>
        public static void ChangeShaderMainColor(this GameObject self, Color color)
        {
        
        
            for (int i = 0; i < self.transform.childCount; i++)
                ChangeShaderMainColor(self.transform.GetChild(i).gameObject, color);
        
            Renderer _renderer = self.GetComponent<Renderer>();
            if (_renderer != null)
            {
            
            
                Material[] materials = _renderer.materials;
                for (int i = 0; i < materials.Length; ++i)
                {                
                    // Material.color writes the "_Color" property, so this check limits the change
                    // to materials that have it.
                    if (materials[i].HasProperty("_Color"))
                        materials[i].color = color;
                }
            
            }
        }

        /// <summary>
        /// Goes through children and sets the alpha of all the colors here to the new value, if it contains a color property.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="alphaValue"></param>
        public static void ChangeShaderMainColorAlpha(this GameObject self, float alphaValue)
        {
        
        
            for (int i = 0; i < self.transform.childCount; i++)
                ChangeShaderMainColorAlpha(self.transform.GetChild(i).gameObject, alphaValue);
        
            Renderer _renderer = self.GetComponent<Renderer>();
            if (_renderer != null)
            {
            
            
                Material[] materials = _renderer.materials;
                for (int i = 0; i < materials.Length; ++i)
                {                
                    if (materials[i].HasProperty("_Color"))
                    {
                        // Only the alpha changes: a colour of (1, 0, 0, 1) with alphaValue 0.5
                        // becomes (1, 0, 0, 0.5).
                        Color c = materials[i].color;
                        c.a = alphaValue;
                        materials[i].color = c;
                    }
                }
            
            }
        }

        /// <summary>
        /// Sets tex on the named texture property of every material on this object and all its
        /// descendants, with no check that the property exists.
        /// </summary>
        public static void ChangeShaderTextureAt(this GameObject self, string propertyName, Texture tex)
        {
            for (int i = 0; i < self.transform.childCount; i++)
                ChangeShaderTextureAt(self.transform.GetChild(i).gameObject, propertyName, tex);

            Renderer _renderer = self.GetComponent<Renderer>();
            if (_renderer != null)
            {
                Material[] materials = _renderer.materials;
                for (int i = 0; i < materials.Length; ++i)
                {
                    materials[i].SetTexture(propertyName, tex);
                }
            }
        }



        /// <summary>
        /// Change child objects layer Recursively by name.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="layerName"></param>
        public static void ChangeLayersRecursively(this GameObject self, string layerName)
        {
            // NameToLayer returns -1 for a name that is not defined, and that value is passed on
            // unchanged.
            int layerNumber = LayerMask.NameToLayer(layerName);

            ChangeLayersRecursively(self, layerNumber);
        }


        /// <summary>
        /// Change child objects layer Recursively by index.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="layer"></param>
        public static void ChangeLayersRecursively(this GameObject self, int layer)
        {
            // Sets this object's layer before its children's; enumerating a Transform yields only
            // direct children, and the recursion reaches deeper levels.
            self.layer = layer;

            foreach (Transform child in self.transform)
                ChangeLayersRecursively(child.gameObject, layer);
        }
    }
}
