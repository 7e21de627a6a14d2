namespace AlvoRia.Client.Properties {
    using System;
    
    
    /// <summary>
    ///   Lớp tài nguyên mạnh kiểu được tạo tự động bởi một công cụ như ResGen hoặc Trình biên dịch Thông báo Truy cập lớp 
    ///   thuần túy.  Để thêm hoặc bỏ thành viên, sửa đổi tệp .ResX và sau đó chạy lại ResGen
    ///   với tùy chọn /str hoặc xây dựng lại dự án VS của bạn.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Trả về đối tượng ResourceManager được lưu vào bộ nhớ của lớp này.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlvoRia.Client.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Ghi đè thuộc tính CurrentUICulture của luồng hiện tại cho tất cả
        ///   tra cứu nguồn lực bằng cách sử dụng lớp tài nguyên mạnh kiểu này.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu Bitmap tương tự như (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap banner {
            get {
                object obj = ResourceManager.GetObject("banner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cancelx16 {
            get {
                object obj = ResourceManager.GetObject("cancelx16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap circular_clockx16 {
            get {
                object obj = ResourceManager.GetObject("circular_clockx16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap downloadx16 {
            get {
                object obj = ResourceManager.GetObject("downloadx16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap downloadx16_3 {
            get {
                object obj = ResourceManager.GetObject("downloadx16_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap floppyx16 {
            get {
                object obj = ResourceManager.GetObject("floppyx16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon icon {
            get {
                object obj = ResourceManager.GetObject("icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap informationx16_2 {
            get {
                object obj = ResourceManager.GetObject("informationx16_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap settingsx16_6 {
            get {
                object obj = ResourceManager.GetObject("settingsx16_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Byte[].
        /// </summary>
        internal static byte[] times {
            get {
                object obj = ResourceManager.GetObject("times", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một bản địa hóa kiểu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap trashx16 {
            get {
                object obj = ResourceManager.GetObject("trashx16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
