/*
 * Declares two parameterless events, each with a method that raises it. The null check means
 * raising an event with no subscribers does nothing.
 */
using System;
using UnityEngine;

public class InteractionPointNotifier
{
   public event Action OnInteractionPointReached;
   public event Action OnUserInteractionCompleted;

   public void NotifyInteractionPointReached()
   {
      if (OnInteractionPointReached != null)
      {
         OnInteractionPointReached();
      }
   }
   
   public void NotifyUserInteractionCompleted()
   {
      if (OnUserInteractionCompleted != null)
      {
         OnUserInteractionCompleted();
      }
   }
}
