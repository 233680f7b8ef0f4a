/*
 * Passes any exception to Unity's Debug.LogException for logging, without rethrowing it.
 */
using System;
using UnityEngine;

namespace Steamworks
{
  public static class CallbackDispatcher
  {

    public static void ExceptionHandler(Exception e)
    {
      Debug.LogException(e);
    }
  }
}
