/*
 * Signature of web callbacks: whether the answer parsed as a JSON object, the request, and that
 * object or null.
 */
using System.Collections;
using UnityEngine;

public delegate void CallBackResponse(bool isDone, WWW response, IDictionary json);
