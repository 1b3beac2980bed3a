namespace Fenrinex.IAP.Bangladesh.TransactionManagement
{
    /// <summary>Steps of a transaction; the int value is what is saved. Invalid (6) is what unreadable data parses to.</summary>
    public enum TransactionState
    {
        YetToBeProcessed,
        SentToServer,
        Consumed,
        ConsumeAcknowledgementSentToServer,
        ConsumeAcknowledgementSentConfirmationFromServer,
        ProcessCompleted,
        Invalid
    }

    /// <summary>The payment system a transaction went through.</summary>
    public enum TransactionProcessor { GP, ROBI, BKASH }
}
