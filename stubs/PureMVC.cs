// Stand-in for PureMVC, which no registry here serves: notifications handed to the observers of their name.
using System;
using System.Collections.Generic;

namespace PureMVC.Patterns
{
    public class Facade
    {
        public static readonly Facade Instance = new Facade();
        private List<KeyValuePair<string, Action<object>>> observers = new List<KeyValuePair<string, Action<object>>>();

        public void RegisterObserver(string name, Action<object> observer)
        {
            observers.Add(new KeyValuePair<string, Action<object>>(name, observer));
        }

        public void SendNotification(string name, object body)
        {
            foreach (KeyValuePair<string, Action<object>> observer in observers.ToArray())
            {
                if (observer.Key == name)
                {
                    // Observers receive the body itself here, whereas PureMVC hands its observers
                    // an INotification that carries the body.
                    observer.Value(body);
                }
            }
        }
    }
}
