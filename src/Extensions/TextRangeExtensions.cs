/*
 * Moves a TextPointer by a signed count of insertion positions, forward for positive offsets and
 * backward for negative ones, so an index into a range's text can be turned back into a document
 * position.
 */
using System.Windows.Documents;

namespace ChromaCode.Extensions {
    public static class TextRangeExtensions {
        public static TextPointer GetInsertationPointAtOffset(this TextPointer source, int offset) {
            TextPointer returnPointer = source;
            if (offset > 0) {
                for (int i = 0; i < offset; i++) {
                    returnPointer = returnPointer.GetNextInsertionPosition(LogicalDirection.Forward);
                }
            } else if (offset < 0) {
                for (int i = offset; i < 0; i++) {
                    returnPointer = returnPointer.GetNextInsertionPosition(LogicalDirection.Backward);
                }
            }
            // An offset of 0 skips both loops and returns source itself.
            return returnPointer;
        }
    }
}
