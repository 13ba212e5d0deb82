
/*
 * Carries history query options; the string options start empty instead of null.
 */
namespace SimpleShareWPF.engine
{
    public class GetHistory : SSTransactionData
    {
        public string type;
        public int view;
        public string orderType;
        public string order;

        public GetHistory()
        {
            transactionType = TransactionType.ETransGetHistory;
            type = string.Empty;
            orderType = string.Empty;
            order = string.Empty;
            // view defaults to 1 when the caller sets nothing.
            view = 1;
        }
    }
}
