using UnityEngine; 


namespace Landano.Hardware 
{ 
    public static class ScreenSafeArea 
    {
        // Public members. 
        #region Properties.
        public static Vector2Int Insets 
        {
            get { return GetInsets(); }
        }

        public static Vector2Int Size 
        {
            get { return GetSize(); }
        }

        public static Vector2 NormalizedInsets 
        {
            get { return GetNormalizedInsets(); }
        }

        public static Vector2 NormalizedSize 
        {
            get { return GetNormalizedSize(); }
        }

        public static Vector2 NormalizedSymmetricInsets 
        {
            get { return GetNormalizedSymmetricInsets(); }
        }

        public static Vector2 NormalizedSymmetricSize 
        {
            get { return GetNormalizedSymmetricSize(); }
        }

        public static Vector2Int SymmetricInsets 
        {
            get { return GetSymmetricInsets(); }
        }
        #endregion


        // Private members. 
        #region Methods.
        private static Vector2Int GetInsets()
        {
            // Return components.
            var insets = new Vector2Int();

            // Get values.
            var safeArea = GetSafeArea();

            // Compose return value.
            insets.x = (int)safeArea.x;
            insets.y = (int)safeArea.y;

            // Return components.
            return insets;
        }


        private static Rect GetSafeArea() 
        {
            // Return components.
            var safeArea = Screen.safeArea;

            // Return components.
            return safeArea;
        }


        private static Vector2Int GetSize()
        {
            // Return components.
            var size = new Vector2Int();

            // Get values.
            var safeArea = GetSafeArea(); 

            // Return components.
            size.x = (int)safeArea.width;
            size.y = (int)safeArea.height;

            // Return components.
            return size;
        }


        private static Vector2 GetNormalizedInsets() 
        {
            // Return components.
            var normalizedInsets = new Vector2();

            // Get values.
            var insets = GetInsets();
            var width  = (float)Screen.width; 
            var height = (float)Screen.height;

            // Return components.
            normalizedInsets.x = (float)insets.x / width;
            normalizedInsets.y = (float)insets.y / height;

            // Return components.
            return normalizedInsets;
        }


        private static Vector2 GetNormalizedSize() 
        {
            // Return components.
            var normalizedSize = new Vector2();

            // Get values.
            var safeArea = GetSafeArea();
            var width    = (float)Screen.width; 
            var height   = (float)Screen.height;

            // Return components.
            normalizedSize.x = safeArea.width  / width;
            normalizedSize.y = safeArea.height / height;

            // Return components.
            return normalizedSize;
        }


        private static Vector2 GetNormalizedSymmetricInsets() 
        {
            // Return components.
            var normalizedSymmetricInsets = new Vector2();

            // Get values.
            var symmetricInsets = GetSymmetricInsets();
            var width           = (float)Screen.width; 
            var height          = (float)Screen.height;

            // Return components.
            normalizedSymmetricInsets.x = (float)symmetricInsets.x / width;
            normalizedSymmetricInsets.y = (float)symmetricInsets.y / height;

            // Return components.
            return normalizedSymmetricInsets;
        }


        private static Vector2 GetNormalizedSymmetricSize() 
        {
            // Return components.
            var normalizedSymmetricSize = new Vector2();

            // Get values.
            var normalizedSymmetricInsets = GetNormalizedSymmetricInsets();

            // Compose return value.
            normalizedSymmetricInsets *= 2.0f;
            normalizedSymmetricSize    = Vector2.one - normalizedSymmetricInsets;

            // Return components.
            return normalizedSymmetricSize;
        }


        /// <summary>
        /// Returns symmetric insets from the edges of the screen.
        /// 
        /// Screens may return unsymmetric insets. Here, we return symmetric 
        /// insets that allow centering of safe content. A symmetric inset 
        /// is the maximum between specified insets and the opposite side of 
        /// the screen minus specified insets and screen dimension. Most
        /// cases, this should only alter non-zero values. 
        /// </summary>
        private static Vector2Int GetSymmetricInsets()
        {
            // Return components.
            var symmetricInsets = new Vector2Int();

            // Get values.
            var safeArea   = GetSafeArea(); 
            var insets     = GetInsets();
            var dimensions = new Vector2Int(Screen.width, Screen.height);

            var maxSize = new Vector2Int();
            maxSize.x = (int)(dimensions.x - safeArea.width  - insets.x); 
            maxSize.y = (int)(dimensions.y - safeArea.height - insets.y);

            // Compose return value.
            symmetricInsets.x = Mathf.Max(insets.x, maxSize.x);
            symmetricInsets.y = Mathf.Max(insets.y, maxSize.y);

            // Return components.
            return symmetricInsets;
        }
        #endregion
    } // ScreenSafeArea (class)
} // Landano.Hardware (namespace)
