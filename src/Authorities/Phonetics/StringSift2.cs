namespace Augmentation.Authorities.Phonetics
{
   /// <summary>
   /// Sift2 string distance algorithm using a maximum cursor offset (lookaheads).
   /// </summary>
   /// <remarks>
   /// Default setting, defining 5 iterations for a match, is sufficient for most cases.
   /// </remarks>
   public class StringSift2
   {
      /// <summary>
      /// Maximum lookahead offset.
      /// </summary>
      private int maxOffset;

      /// <summary>
      /// Initializes a new instance of the <see cref="StringSift2"/> class.
      /// </summary>
      public StringSift2()
         : this(5)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="StringSift2"/> class for the given maximum offset.
      /// </summary>
      /// <param name="maxOffset">Maximum lookahead offset.</param>
      public StringSift2(int maxOffset)
      {
         this.maxOffset = maxOffset;
      }

      /// <summary>
      /// Computes the distance between two strings.
      /// </summary>
      /// <param name="s1">First string.</param>
      /// <param name="s2">Second string.</param>
      /// <returns>Distance.</returns>
      public float Distance(string s1, string s2)
      {
         if (string.IsNullOrEmpty(s1))
         {
            return (string.IsNullOrEmpty(s2)) ? 0 : s2.Length;
         }

         if (string.IsNullOrEmpty(s2))
         {
            return s1.Length;
         }

         int c1 = 0;
         int c2 = 0;
         int lcss = 0;
         int lc1 = 0;
         int lc2 = 0;

         // The loop stops as soon as either cursor, plus its pending offset, passes the end of its
         // string.
         while ((c1 + lc1 < s1.Length) && (c2 + lc2 < s2.Length))
         {
            if (s1[c1 + lc1] != s2[c2 + lc2])
            {
               // Offsets from the last resync are cleared before a new lookahead search.
               lc1 = 0;
               lc2 = 0;
               bool found = false;

               for (int i = 0; i < this.maxOffset; i++)
               {
                  // First it looks ahead in s1 for s2's current character, then ahead in s2 for
                  // s1's. At equal offsets s1 wins.
                  if (c1 + i < s1.Length && s1[c1 + i] == s2[c2])
                  {
                     if (i > 0)
                     {
                        lcss++;
                        lc1 = i;
                     }

                     found = true;
                     break;
                  }
                  else if (c2 + i < s2.Length && s1[c1] == s2[c2 + i])
                  {
                     if (i > 0)
                     {
                        lcss++;
                        lc2 = i;
                     }

                     found = true;
                     break;
                  }
               }

               if (!found)
               {
                  // When no match is found within maxOffset, the pair counts as a substitution.
                  lcss++;
               }
            }

            c1++;
            c2++;
         }

         // The result is the mismatch count plus the average remaining length, minus the
         // characters consumed. For example, "abc" against "abd" gives 1 + (3+3)/2 - 3 = 1.
         return lcss + ((s1.Length - lc1 + s2.Length - lc2) / 2f) - c1;
      }

      /// <summary>
      /// Computes the similarity between two strings.
      /// </summary>
      /// <param name="s1">First string.</param>
      /// <param name="s2">Second string.</param>
      /// <returns>Similarity, 1 for identical strings.</returns>
      public float Similarity(string s1, string s2)
      {
         float distance = this.Distance(s1, s2);
         // If either string is null, this throws, because Distance accepts null but Length here
         // does not.
         int max = System.Math.Max(s1.Length, s2.Length);

         if (max == 0)
         {
            return 1;
         }

         // The distance is not capped, so similarity can drop below 0 for very different strings.
         return 1f - (distance / max);
      }
   }
}
