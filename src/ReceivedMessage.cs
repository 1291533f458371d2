/*
 * Serializable server reply shapes, one per request kind: each has an err flag and a typed data
 * payload, plus msg text or, in the retry shape, a replay number.
 */
using System;

[Serializable]
public class ReceivedMessage
{
    public bool err;
    public string data;
    public string msg;
}

[Serializable]
public class ReceivedMessageRacecheck
{
    public bool err;
    public data data;
    public string msg;
}
[Serializable]
public class ReceivedMessageRacefinish
{
    public bool err;
    public ResultList data;
    public string msg;
}
[Serializable]
public class ReceivedMessageRaceRetry
{
    public bool err;
    public replayRun data;
    public int replay;
}
