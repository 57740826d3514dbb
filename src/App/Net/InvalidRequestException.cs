/*
 * Exception carrying a numeric Code that LocalServer copies into an InvalidResponse.
 */
using System;

namespace App.Net
{
    public class InvalidRequestException : Exception
    {
        public InvalidRequestException()
        {
        }

        public int Code { get; set; }
    }
}
