namespace Augmentation.Authorities.Phonetics
{
   /// <summary>
   /// Computes the edit distance between two strings.
   /// </summary>
   public class EditDistance
   {
      /// <summary>
      /// Gets the edit distance between two strings.
      /// </summary>
      /// <param name="source">Source string.</param>
      /// <param name="target">Target string.</param>
      /// <returns>Edit distance.</returns>
      public static int Get(string source, string target)
      {
         return Get(source, target, false, false);
      }

      /// <summary>
      /// Gets the edit distance between two strings.
      /// </summary>
      /// <param name="source">Source string.</param>
      /// <param name="target">Target string.</param>
      /// <param name="firstLastExtra">Add a penalty for differing first and last characters.</param>
      /// <returns>Edit distance.</returns>
      public static int Get(string source, string target, bool firstLastExtra)
      {
         return Get(source, target, false, firstLastExtra);
      }

      /// <summary>
      /// Gets the edit distance between two strings.
      /// </summary>
      /// <param name="source">Source string.</param>
      /// <param name="target">Target string.</param>
      /// <param name="ignoreCase">Ignore case.</param>
      /// <param name="firstLastExtra">Add a penalty for differing first and last characters.</param>
      /// <returns>Edit distance.</returns>
      public static int Get(string source, string target, bool ignoreCase, bool firstLastExtra)
      {
         if (string.IsNullOrEmpty(source))
         {
            // An empty or null source costs the target's length. Both empty or null gives 0.
            return (target == null) ? 0 : target.Length;
         }

         if (string.IsNullOrEmpty(target))
         {
            return (source == null) ? 0 : source.Length;
         }

         if (ignoreCase)
         {
            source = source.ToLowerInvariant();
            target = target.ToLowerInvariant();
         }

         // This is the Levenshtein table. Cell [i,j] holds the cost of turning the first i source
         // characters into the first j target characters, so row 0 and column 0 hold pure
         // insertion and deletion counts.
         int[,] matrix = new int[source.Length + 1, target.Length + 1];
         int result;

         matrix.SetValue(0, 0, 0);

         // Initialize the top first row.
         for (int k = 1; k <= target.Length; k++)
         {
            matrix.SetValue(matrix[0, k - 1] + 1, 0, k);
         }

         for (int i = 1; i <= source.Length; i++)
         {
            matrix.SetValue(matrix[i - 1, 0] + 1, i, 0);

            for (int j = 1; j <= target.Length; j++)
            {
               int value = matrix[i - 1, j - 1];

               if (source[i - 1] != target[j - 1])
               {
                  value++;
               }

               int fromLeft = matrix[i - 1, j];
               int fromUp = matrix[i, j - 1];
               // These are the deletion and insertion moves, each costing 1. A substitution costs
               // 1 only when the characters differ.
               int leftUpMin = System.Math.Min(fromLeft + 1, fromUp + 1);

               matrix.SetValue(System.Math.Min(value, leftUpMin), i, j);
            }
         }

         result = matrix[source.Length, target.Length];

         // The end penalties add up to 2 on top of the plain distance. For example, "cat" against
         // "bad" gives 2 + 1 + 1 = 4. When case is ignored, the comparison here uses the lowered
         // strings.
         if (firstLastExtra)
         {
            if (source[0] != target[0])
            {
               result++;
            }

            if (source[source.Length - 1] != target[target.Length - 1])
            {
               result++;
            }
         }

         return result;
      }

      /// <summary>
      /// Gets the edit distance between two strings, ignoring case.
      /// </summary>
      /// <param name="source">Source string.</param>
      /// <param name="target">Target string.</param>
      /// <returns>Edit distance.</returns>
      public static int GetIgnoreCase(string source, string target)
      {
         return Get(source, target, true, false);
      }

      /// <summary>
      /// Gets the edit distance between two strings, ignoring case.
      /// </summary>
      /// <param name="source">Source string.</param>
      /// <param name="target">Target string.</param>
      /// <param name="firstLastExtra">Add a penalty for differing first and last characters.</param>
      /// <returns>Edit distance.</returns>
      public static int GetIgnoreCase(string source, string target, bool firstLastExtra)
      {
         return Get(source, target, true, firstLastExtra);
      }
   }
}
