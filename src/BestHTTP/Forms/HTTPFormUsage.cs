namespace BestHTTP.Forms
{
    /// <summary>
    /// Representing what kind of encoding should BestHTTP use for encoding a HTTPForm.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// BestHTTP will encode the content as UrlEncoded or Multipart depending on the form's active fields, binary data, etc.
        /// /// </summary>
        Automatic,
        
        /// <summary>
        /// BestHTTP will assume that the form is UrlEncoded, so no need to calculcate how to encode the form. If the form has binary data, an exception will be thrown.
        /// </summary>
        UrlEncoded,
        
        /// <summary>
        /// BestHTTP will assume that the form is Multipart, so no need to calculcate how to encode the form.
        /// </summary>
        Multipart,

        /// <summary>
        /// BestHTTP will use Unity's own encoding for the form. http://docs.unity3d.com/ScriptReference/WWWForm.html
        /// </summary>
        Unity
    }
}
