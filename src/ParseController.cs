/*
 * Runs backend queries from Unity coroutines so play continues while they are in flight, then
 * reports each outcome through a success or failure callback. Awake stores the component as a
 * static instance and registers the notification subclass. Both static query methods start their
 * coroutine on that instance, so a ParseController must have woken in a loaded scene before any
 * query is issued, or the call throws on the null instance. The two routines differ only in
 * fetching one object or every match.
 */
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;

[RequireComponent(typeof(ParseInitializeBehaviour))]
public class ParseController : MonoBehaviour
{
    private static ParseController _instance = null;

    private const string Nofitication = "Notification";

    void Awake()
    {
        // A later-waking instance replaces the earlier one. If the owning object is destroyed, its
        // running coroutines stop and their callbacks never fire.
        _instance = this;
        RegisterSubclasses();
    }

    private void RegisterSubclasses()
    {
        ParseObject.RegisterSubclass<PONotification>();
    }

    #region Query

    public static void QueryFirst<T>(ParseQuery<T> query, System.Action<T> success, System.Action<string> failure) where T : ParseObject
    {
        _instance.StartCoroutine(QueryFirstRoutine(query, success, failure));
    }

    private static IEnumerator QueryFirstRoutine<T>(ParseQuery<T> query, System.Action<T> success, System.Action<string> failure) where T : ParseObject
    {
        var task = query.FirstAsync();
        // Polls once per frame instead of blocking, so the callbacks below run on Unity's main
        // thread, where engine calls are allowed.
        while(!task.IsCompleted)
        {
            yield return null;
        }

        if(task.IsFaulted || task.IsCanceled)
        {
            foreach (var e in task.Exception.InnerExceptions)
            {
                var parseException = (e as ParseException);
                // An ObjectNotFound error is reported as success with null, so success handlers
                // must accept a null result. Any other error calls failure with the full exception
                // text.
                if (parseException != null && parseException.Code == (Parse.ParseException.ErrorCode.ObjectNotFound))
                {
                    //Then you didn't publish with login
                    success(default(T));
                    yield break;
                }
            }

            failure(task.Exception.ToString());
        }
        else
        {
            success(task.Result);
        }
    }

    public static void QueryAll<T>(ParseQuery<T> query, System.Action<IEnumerable<T>> success, System.Action<string> failure) where T : ParseObject
    {
        _instance.StartCoroutine(QueryAllRoutine(query, success, failure));
    }

    private static IEnumerator QueryAllRoutine<T>(ParseQuery<T> query, System.Action<IEnumerable<T>> success, System.Action<string> failure) where T : ParseObject
    {
        var task = query.FindAsync();
        while(!task.IsCompleted)
        {
            yield return null;
        }

        if(task.IsFaulted || task.IsCanceled)
        {
            foreach (var e in task.Exception.InnerExceptions)
            {
                var parseException = (e as ParseException);
                // The same rule applies here: success receives a null sequence, not an empty one.
                if (parseException != null && parseException.Code == (Parse.ParseException.ErrorCode.ObjectNotFound))
                {
                    //Then you didn't publish with login
                    success(default(IEnumerable<T>));
                    yield break;
                }
            }

            failure(task.Exception.ToString());
        }
        else
        {
            success(task.Result);
        }
    }
    #endregion
}
