#pragma warning disable 1591

namespace SeguroApp.Droid {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
    public partial class Resource {
        static Resource() {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Animation {
            
            // aapt resource value: 0x7f010000
            public const int pushdown_in = 2130771968;
            
            // aapt resource value: 0x7f010001
            public const int pushdown_out = 2130771969;
            
            // aapt resource value: 0x7f010002
            public const int pushup_in = 2130771970;
            
            // aapt resource value: 0x7f010003
            public const int pushup_out = 2130771971;
            
            // aapt resource value: 0x7f010004
            public const int slide_from_left = 2130771972;
            
            // aapt resource value: 0x7f010005
            public const int slide_from_left_fade = 2130771973;
            
            // aapt resource value: 0x7f010006
            public const int slide_from_right = 2130771974;
            
            // aapt resource value: 0x7f010007
            public const int slide_from_right_fade = 2130771975;
            
            // aapt resource value: 0x7f010008
            public const int slide_to_left = 2130771976;
            
            // aapt resource value: 0x7f010009
            public const int slide_to_left_fade = 2130771977;
            
            // aapt resource value: 0x7f01000a
            public const int slide_to_right = 2130771978;
            
            // aapt resource value: 0x7f01000b
            public const int slide_to_right_fade = 2130771979;
            
            // aapt resource value: 0x7f01000c
            public const int slideinup = 2130771980;
            
            // aapt resource value: 0x7f01000d
            public const int slideoutup = 2130771981;
            
            static Animation() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation() {
            }
        }
        
        public partial class Style {
            
            static Style() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Xml {
            
            // aapt resource value: 0x7f120000
            public const int file_paths = 2131886080;
            
            // aapt resource value: 0x7f120001
            public const int image_share_filepaths = 2131886081;
            
            // aapt resource value: 0x7f120002
            public const int standalone_badge = 2131886082;
            
            // aapt resource value: 0x7f120003
            public const int standalone_badge_gravity_bottom_end = 2131886083;
            
            // aapt resource value: 0x7f120004
            public const int standalone_badge_gravity_bottom_start = 2131886084;
            
            // aapt resource value: 0x7f120005
            public const int standalone_badge_gravity_top_start = 2131886085;
            
            // aapt resource value: 0x7f120006
            public const int standalone_badge_offset = 2131886086;
            
            // aapt resource value: 0x7f120007
            public const int xamarin_essentials_fileprovider_file_paths = 2131886087;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
        
        public partial class Styleable {
            private Styleable() {
            }
        }
    }
}
#pragma warning restore 1591
