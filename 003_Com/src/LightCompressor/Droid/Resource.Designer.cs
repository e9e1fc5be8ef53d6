namespace LightCompressor.Droid {
    public class Resource : _Microsoft.Android.Resource.Designer.Resource {
        
        public Resource() {
        }
    }
}
