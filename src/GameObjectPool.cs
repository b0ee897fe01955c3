using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A simple Gameobject pool for common usage
/// </summary>
public class GameObjectPool : MonoBehaviour
{
	// prefab for pool
	[SerializeField]
	protected GameObject Prefab;

	// parent of using gameobject
	[SerializeField]
	protected Transform usingTrans;
	// parent of usable gameobject
	[SerializeField]
	protected Transform usableTrans;

	// list/hash for all usable/using gameobject
	protected ICollection<GameObject> usablePool;
	/// <summary>
	/// Lists allow the same object twice; HashSets keep each object once. The choice is made in
	/// setDuplicatable.
	/// </summary>
	protected ICollection<GameObject> usingPool;
	
	// amount of using gameobject
	protected int usingCount {
		get { return (usingPool == null ? 0 : usingPool.Count); }
	}

	// amount of usable gameobject
	protected int usableCount {
		get { return (usablePool == null ? 0 : usablePool.Count); }
	}

	// SerializeField for gameobjects pool add/remove 
	[SerializeField]
	protected bool duplicatable = true;

	// amount of initialize gameobjects pool
	[SerializeField]
	protected int initAmount = 5;

	// callback for adding trigger after initialize
	public UnityEngine.Events.UnityEvent afterInit;

	// execute pool initialize on start
	public bool executeOnStart = true;

	/// <summary>
	/// Empty parent slots fall back to this object's transform before pooling starts, so Add and
	/// Get always have a parent.
	/// </summary>
	private void Start ()
	{
		if (usableTrans == null)
			usableTrans = this.transform;
		if (usingTrans == null)
			usingTrans = this.transform;

		if (executeOnStart)
			Initialize ();
	}

	/// <summary>
	/// Pre-Initialize amount of pool
	/// </summary>
	public virtual void Initialize ()
	{
		if (Prefab == null)
			return;

		// Pools must exist before Add, which writes to usablePool without a null check.
		setDuplicatable (duplicatable);

		for (int count = 0; count < initAmount; count++)
			Add ();

		// Runs after all objects are pre-made; afterInit must be assigned or this throws.
		afterInit.Invoke ();
	}
	
	/// <summary>
	/// Pre-Initialize amount of pool
	/// </summary>
	/// <param name="amount">Init amount.</param>
	public virtual void Initialize (int amount)
	{
		if (Prefab == null)
			return;

		setDuplicatable (duplicatable);

		for (int count = 0; count < amount; count++)
			Add ();

		afterInit.Invoke ();
	}

	/// <summary>
	/// change pool using hashset or list
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public void setDuplicatable (bool b)
	{
		// create pools if not exist
		if (b && usablePool == null)
			usablePool = new List<GameObject> ();
		if (b && usingPool == null)
			usingPool = new List<GameObject> ();
			
		if (!b && usablePool == null)
			usablePool = new HashSet<GameObject> ();
		if (!b && usingPool == null)
			usingPool = new HashSet<GameObject> ();
			
		// check pool is list or hash...
		if (b && usablePool.GetType () != typeof(List<GameObject>)) {
			// Switching collection type replaces both pools, dropping references to any pooled
			// objects; the objects themselves stay in the scene.
			usablePool = new List<GameObject> ();
			usingPool = new List<GameObject> ();
		}
		else if (!b && usablePool.GetType () != typeof(HashSet<GameObject>)) {
			usablePool = new HashSet<GameObject> ();
			usingPool = new HashSet<GameObject> ();
		}
	}

	/// <summary>
	/// Get a gameobject from pool
	/// </summary>
	public virtual GameObject Get ()
	{
		GameObject tempGO = null;

		// An empty usable pool grows on demand, so Get never returns null while Prefab is set.
		if (usableCount < 1) {
			// create new gameobject if has no gameobject
			tempGO = Instantiate (Prefab, usingTrans) as GameObject;
			if (usingPool == null)
				setDuplicatable (duplicatable);
			usingPool.Add (tempGO);
			
		} else {
			// getting a gameobject from pool
			tempGO = usablePool.First ();

			// Objects taken from the pool are moved but not activated here; the caller must call
			// SetActive, unlike GetInto.
			tempGO.transform.SetParent (usingTrans);

			usingPool.Add (tempGO);
			// First() plus Remove on a List removes the first equal entry; with duplicates a
			// single entry is taken per call.
			usablePool.Remove (tempGO);
		}

		return tempGO;
	}

	public virtual GameObject GetInto (Transform trans)
	{
		if (trans == null)
			return null;

		GameObject tempGO = null;

		if (usableCount < 1) {
			// create new gameobject if has no gameobject
			tempGO = Instantiate (Prefab, trans) as GameObject;
			if (usingPool == null)
				setDuplicatable (duplicatable);
			usingPool.Add (tempGO);

		} else {
			// getting a gameobject from pool
			tempGO = usablePool.First ();

			tempGO.transform.SetParent (trans);

			usingPool.Add (tempGO);
			usablePool.Remove (tempGO);
		}
		
		// active new gameobject
		tempGO.SetActive (true);

		return tempGO;
	}

	// add prefab into usable pool
	public virtual void Add ()
	{
		GameObject tempGO = Instantiate (Prefab, usableTrans) as GameObject;
		tempGO.SetActive (false);

		usablePool.Add (tempGO);
	}

	/// <summary>
	/// Recycle the specified gameobject into usable pool
	/// </summary>
	/// <param name="obj">Object.</param>
	public virtual void Recycle (GameObject obj)
	{
		obj.SetActive (false);
		obj.transform.SetParent (usableTrans);

		// Recycling an object not in usingPool still adds it to usablePool; in list mode,
		// recycling twice makes it handed out twice.
		usingPool.Remove (obj);
		usablePool.Add (obj);
	}

	/// <summary>
	/// Recycle all gameobject into usable pool
	/// </summary>
	public virtual void RecycleAll ()
	{
		if (usingPool != null && usingPool.Count > 0) {
			foreach (GameObject obj in usingPool) {
				obj.SetActive (false);
				obj.transform.SetParent (usableTrans);

				usablePool.Add (obj);
			}

			// Cleared after the loop because changing the collection while enumerating it would
			// throw.
			usingPool.Clear ();
		}
	}

	/// <summary>
	/// Clear all list in pool
	/// </summary>
	public virtual void Clear ()
	{
		// Only the references are dropped; pooled objects are not destroyed.
		usablePool.Clear ();
		usingPool.Clear ();
	}
}
