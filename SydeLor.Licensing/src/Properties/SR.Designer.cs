namespace SydeLor.Licensing.Properties {
    using System;
    
    
    /// <summary>
    ///   The licensing part's strings, from SR.resx beside this file.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("SydeLor.RGreatEx.Resources.ResxGenerator", "1.0.5.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        private SR() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SydeLor.Licensing.Properties.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Invalid key
        /// </summary>
        public static string InvalidLicenseKey {
            get {
                return ResourceManager.GetString("InvalidLicenseKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} license, licensed to {1}
        /// </summary>
        public static string LicensedFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("Licensed", resourceCulture), arg0, arg1);
        }
        
        /// <summary>
        ///   {0}, released {1:d}
        /// </summary>
        public static string NewVesrionReleasedFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("NewVesrionReleased", resourceCulture), arg0, arg1);
        }
    }
}
