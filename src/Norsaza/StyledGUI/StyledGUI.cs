/*
 * Marker attributes for inspector fields and scripts. Each PropertyAttribute only stores its
 * argument, such as a category label, an array name or a space size; Unity acts on one only
 * through a PropertyDrawer made for it. StyledMonoHideScriptField can be put once on a class and
 * is not inherited.
 */
using System;
using UnityEngine;

namespace Norsaza.StyledGUI
{
    // Inspector
    public class StyledCategory : PropertyAttribute
    {
        public string category;

        public StyledCategory(string category)
        {
            this.category = category;
        }
    }

    public class StyledPopupArray : PropertyAttribute
    {
        /// <summary>
        /// Holds the array's name as a string, not its values.
        /// </summary>
        public string array;

        public StyledPopupArray(string array)
        {
            this.array = array;
        }
    }

    public class StyledPopupLayers : PropertyAttribute
    {

    }


    public class StyledSpace : PropertyAttribute
    {
        public int space;

        public StyledSpace(int space)
        {
            this.space = space;
        }
    }


    public class StyledTexturePreview : PropertyAttribute
    {

    }

    // Scripts

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class StyledMonoHideScriptField : Attribute
    {
    }

}
