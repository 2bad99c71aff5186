// Working replacement of Prime31's Notification, written for this project.
using System.Collections;

/// <summary>What NotificationCenter hands its observers: the name, who posted it and its data (or null).</summary>
public class Notification
{
    public Notification(object sender, string name, Hashtable data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }

    public string name { get; }

    public object sender { get; }

    public Hashtable data { get; }
}
