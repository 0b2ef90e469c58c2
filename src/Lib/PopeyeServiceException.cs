/*
 * Exception carrying the HTTP status code of a failed service call, preserved through binary
 * serialization by GetObjectData and the protected constructor.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace VALNEVIK.Popeye.SDK.Lib
{
    [Serializable]
    public class PopeyeServiceException : Exception
    {
        public HttpStatusCode ResponseStatusCode { get; private set; }

        /// <summary>
        /// The message embeds the enum name, e.g. HttpStatusCode.NotFound gives "Popeye service has
        /// returned with an error: NotFound".
        /// </summary>
        public PopeyeServiceException(HttpStatusCode responseStatusCode)
            : base("Popeye service has returned with an error: " + responseStatusCode)
        {
            ResponseStatusCode = responseStatusCode;
        }

        /// <summary>
        /// Leaves ResponseStatusCode at 0, which is not a named HttpStatusCode.
        /// </summary>
        public PopeyeServiceException()
        {
        }

        protected PopeyeServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ResponseStatusCode = (HttpStatusCode) info.GetValue("ResponseStatusCode", typeof (HttpStatusCode));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ResponseStatusCode", ResponseStatusCode);
        }
    }
}
