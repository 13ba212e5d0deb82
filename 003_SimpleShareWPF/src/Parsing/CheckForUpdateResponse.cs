/*
 * Response wrapper for an update check. Its ms_response field is created by the constructor, so it
 * is non-null after construction.
 */
namespace SimpleShareWPF.Parsing
{
    [System.Serializable]
    class CheckForUpdateResponse
    {
        public MSResponseClass1 ms_response;
        public CheckForUpdateResponse()
        {
            ms_response = new MSResponseClass1();
        }
    }
}
