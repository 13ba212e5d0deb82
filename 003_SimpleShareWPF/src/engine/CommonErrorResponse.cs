/*
 * Field-only classes for an error payload: ErrorResponse holds MSErrorsResponse, which holds an
 * Error with message and error_code. Each constructor builds the nested object and sets the
 * strings to string.Empty.
 */
using System;

namespace SimpleShareWPF.engine
{
    public class Error
    {
        public string message;
        public string error_code;

        public Error()
        {
            message = string.Empty;
            error_code = string.Empty;
        }
    }

    public class MSErrorsResponse
    {        
        public Error error;

        public MSErrorsResponse()
        {
            error = new Error(); 
        }
    }

    [Serializable]
    class ErrorResponse
    {
        public MSErrorsResponse ms_errors;
        public ErrorResponse()
        {
            ms_errors = new MSErrorsResponse();
        }
    }
}
