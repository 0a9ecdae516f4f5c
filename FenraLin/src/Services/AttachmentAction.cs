namespace FenraLin.Services
{
    public enum AttachmentAction
    {
        UseCamera,          //Open the camera and take a photo
        PickPhotoFromLibrary,   //Open the system image gallery. Must be an image
        PickFileFromSystem,     //Open the system ui. Image or not
        /// <summary>
        /// Remove and open act on an existing attachment rather than picking a new one.
        /// </summary>
        RemoveAttachment,
        OpenAttachment
    }
}
