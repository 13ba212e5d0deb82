
/*
 * Rename request tagged as a rename transaction; its id and name fields stay null until set.
 */
namespace SimpleShareWPF.engine
{
    public class RenameFile : SSTransactionData
    {
        public string fileID;
        public string oldFileName;
        public string newFileName;

        public RenameFile()
        {
            transactionType = TransactionType.ETransRenameFile;
        }
    }
}
