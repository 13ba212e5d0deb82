/*
 * Holds a delete-file request tagged with its transaction type; id and name start empty rather
 * than null.
 */
using System.ComponentModel;

namespace SimpleShareWPF.engine
{
    public class DeleteFile : SSTransactionData
    {
        public string id;
        public string name;
        public BackgroundWorker worker;

        public DeleteFile()
        {
            transactionType = TransactionType.ETransDeleteFile;
            id = string.Empty;
            name = string.Empty;
            // Each request gets its own worker.
            worker = new BackgroundWorker();
        }
    }
}
