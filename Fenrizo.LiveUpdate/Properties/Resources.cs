/*
 * Exposes the assembly's embedded images through one shared ResourceManager that is created on
 * first use. Each bitmap property asks that manager for one fixed resource name with the optional
 * Culture override and casts the result to Bitmap. A name with no entry therefore gives null
 * rather than an image. The forms use these images for their backgrounds, the completion tick, the
 * message pictures and the buttons.
 */
namespace Fenrizo.LiveUpdate.Properties
{
    /// <summary>
    /// Strongly typed access to the embedded resources named
    /// Fenrizo.LiveUpdate.Properties.Resources. It is made by the resource builder, so edits here
    /// are lost when it is regenerated.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        
        /// <summary>
        /// Created on first access to ResourceManager, then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, which makes lookups use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// All members are static, so this constructor is never needed; the attribute silences the
        /// code-analysis warning about uncalled private code.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }
        
        /// <summary>
        /// Hidden from ordinary IntelliSense listings; the bitmap properties below are the usual
        /// way in.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The check is not locked, so two threads could each build a manager; the last one
                // stored wins, and both read the same embedded resources.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource name exactly, or every lookup
                    // fails.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fenrizo.LiveUpdate.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Changing this affects every property below, but not direct ResourceManager.GetObject
        /// calls such as the one in frmMessages.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Background image of the main update window.
        /// </summary>
        internal static global::System.Drawing.Bitmap auto_background
        {
            get
            {
                object obj = ResourceManager.GetObject("auto_background", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Tick image that frmMain reveals once an update succeeds.
        /// </summary>
        internal static global::System.Drawing.Bitmap auto_ok
        {
            get
            {
                object obj = ResourceManager.GetObject("auto_ok", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Stretched over the message form when it loads.
        /// </summary>
        internal static global::System.Drawing.Bitmap msg_BackGroup
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_BackGroup", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// This image and the others whose names start with msg_ and end in a picture kind are
        /// reached by the "msg_" + image lookup in frmMessages when the image value has the
        /// matching name.
        /// </summary>
        internal static global::System.Drawing.Bitmap msg_Error
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_Error", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_Exclamation
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_Exclamation", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Background of the green buttons that frmMessages creates.
        /// </summary>
        internal static global::System.Drawing.Bitmap msg_green
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_green", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_green_click
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_green_click", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_green_move
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_green_move", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_Information
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_Information", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_OK
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_OK", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_silver
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_silver", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_silver_click
        {
            get
            {
                object obj = ResourceManager.GetObject("msg_silver_click", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap msg_silver_move
        {
            get
            {
                // GetObject returns object, so this cast fails at run time if an entry with this
                // name holds some other type; a missing entry casts to null.
                object obj = ResourceManager.GetObject("msg_silver_move", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
