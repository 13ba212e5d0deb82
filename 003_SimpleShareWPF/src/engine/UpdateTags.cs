
/*
 * Pairs a file id with a tags string; both stay null until set.
 */
namespace SimpleShareWPF.engine
{
    public class UpdateTags : SSTransactionData
    {
        public string fileID;
        public string tags;
        public UpdateTags()
        {
            transactionType = TransactionType.ETransUpdateTags;
        }
    }
}
