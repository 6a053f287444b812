/*
 * Fields of one mail message, including its read flag.
 */
using System;

public class MessageModel
{
    public string msgid;
    public string from;
    public string to;
    public string subject;
    public string body;
    public DateTime created_time;
    public bool isRead;
}
