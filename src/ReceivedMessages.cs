/*
 * Serializable wrapper holding an array of ReceivedMessage under MyMessage.
 */
using System;

[Serializable]
public class ReceivedMessages
{
    public ReceivedMessage[] MyMessage;
}
