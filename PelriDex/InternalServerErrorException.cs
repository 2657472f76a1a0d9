/*
 * Wraps any exception in an HttpResponseException carrying a 500 response. The body holds the
 * exception's message and stack trace, and the reason phrase is the caller's label.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace PelriDex
{
    /// <summary>
    /// Generic Exception for HTTP Response Code 500 - Internal Server Error
    /// </summary>
    public class InternalServerErrorException : HttpResponseException
    {
        /// <summary>
        /// Throwing this from a Web API action makes the framework send the wrapped response as
        /// built here.
        /// </summary>
        public InternalServerErrorException(Exception exception, string info)
            : base(new HttpResponseMessage(HttpStatusCode.InternalServerError)
            {
                Content = new StringContent($"Exception occured. \n {exception.Message} \n {exception.StackTrace}"),
                ReasonPhrase = info
            })
        {
        }
    }
}
