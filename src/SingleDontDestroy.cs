using UnityEngine;

namespace Quantized.Game.Singleton {
	// The one T, made on first use on its own object that is kept across level loads.
	public class SingleDontDestroy<T> where T:Component {

		private static T s_instance;

		public static T instance{
			get{
				if(s_instance==null){
					GameObject holder=new GameObject(typeof(T).Name,typeof(T));
					Object.DontDestroyOnLoad(holder);
					s_instance=holder.GetComponent<T>();
				}
				return s_instance;
			}
		}
	}
}
