namespace Augmentation.Shared.DataStructures
{
   using System;
   using System.Collections.Generic;

   /// <summary>
   /// Thread-safe interface for read-only index.
   /// </summary>
   /// <typeparam name="TKey">The type of the key.</typeparam>
   /// <typeparam name="TValue">The type of the value.</typeparam>
   public interface IIndex<TKey, TValue> : IDisposable
   {
      /// <summary>
      /// Gets the enumerator for the index set.
      /// </summary>
      /// <returns>Enumerator.</returns>
      IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();

      /// <summary>
      /// Gets the enumerator for the index set with a wild card value.
      /// </summary>
      /// <param name="wildcard">Wild card.</param>
      /// <returns>Enumerator.</returns>
      IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator(String wildcard);

      /// <summary>
      /// Try get a value from the index.
      /// </summary>
      /// <param name="key">Key.</param>
      /// <param name="value">Value.</param>
      /// <returns>True if found, otherwise false.</returns>
      Boolean TryGetValue(TKey key, out TValue value);

      /// <summary>
      /// Try get a value from the index.
      /// </summary>
      /// <param name="key">Key.</param>
      /// <param name="value">Value.</param>
      /// <returns>True if found, otherwise false.</returns>
      Boolean TryGetValue(ref TKey key, out TValue value);
   }
}
