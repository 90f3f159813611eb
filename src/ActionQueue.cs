/*
 * Runs queued actions one at a time on this component's coroutines. Each task's action runs once,
 * then runs again every frame until its condition returns true, and only then does the next task
 * start. A non-null current task marks the queue as busy, so AddToQueue starts polling only when
 * the queue is idle. WaitForSeconds builds a timed pause on the same mechanism.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public class ActionQueue : MonoBehaviour

{

    private Queue<ActionWithCallback> _queue = new Queue<ActionWithCallback>();

    private ActionWithCallback _currentTask;

    private Coroutine _waiting;



    public void AddToQueue(Action actionToPerform, Func<bool> conditionToContinue = null)

    {

        ActionWithCallback task = new ActionWithCallback() { performAction = actionToPerform, conditionMet = conditionToContinue };

        _queue.Enqueue(task);

        if (_currentTask == null)

        {

            StartCoroutine(PollQueue());

        }

    }



    private IEnumerator PollQueue()

    {

        _currentTask = _queue.Dequeue();

        if (_currentTask.performAction != null)

            _currentTask.performAction();

        if (_currentTask.conditionMet != null)

        {

            // The action is called again on every frame of the wait, so actions must tolerate
            // repeated calls.
            while (!_currentTask.conditionMet())

            {

                yield return null;

                if (_currentTask.performAction != null)

                    _currentTask.performAction();

            }

        }

        if (_queue.Count > 0)

        {

            StartCoroutine(PollQueue());

        }

        else

            _currentTask = null;

    }



    public void WaitForSeconds(float seconds)

    {

        bool started = false;

        // The started flag makes the repeated calls start the timer only once, and the task ends
        // after Wait clears _waiting.
        AddToQueue(() =>

        {

            if (started)

                return;

            started = true;

            _waiting = StartCoroutine(Wait(seconds));

        }, () => started && _waiting == null);

    }



    private IEnumerator Wait(float seconds)

    {

        yield return new WaitForSeconds(seconds);

        _waiting = null;

    }

}



class ActionWithCallback

{

    public Action performAction;

    public Func<bool> conditionMet;

}
