/*
 * Rewrites an expression tree so that chains of sums and products become flat. Nested "+" and "-"
 * nodes merge into one "+" node whose subtracted terms carry the negative flag, and nested "*" and
 * "/" nodes merge into one "*" node whose divisors carry the inverse flag. GroupOpertors handles a
 * node and then recurses into its children. Nodes are changed in place, and a regrouped node is
 * replaced by a new one from MItem.Create, so callers must use the returned item.
 */
using System;
using torronex;

namespace SyLib
{
    public class MPrepare
    {
        /// <summary>
        /// A sum or difference with several children is negated term by term and keeps its own
        /// flag. A unary minus is unwrapped, because -(x) times -1 is x; a unary plus gives its
        /// negated child. Anything else has its negative flag flipped in place.
        /// </summary>
        private static MItem MultipliedByMinusOne(MItem item)
        {
            if (item.Text == "+" || item.Text == "-")
            {
                if (item.Items.Count > 1)
                {
                    for (int l = 0; l < item.Items.Count; l++)
                        item[l] = MultipliedByMinusOne(item[l]);
                }
                else if (item.Items.Count == 1)
                {
                    if (item.Text == "-")
                    {
                        item = MultipliedByMinusOne(item[0]);
                        item.Negative = !item.Negative;
                    }
                    else
                    {
                        item = MultipliedByMinusOne(item[0]);
                    }
                }
            }
            else
            {
                item.Negative = !item.Negative;
            }
            return item;
        }
        private static MItem MultipliedByInverseOne(MItem item)
        {
            // A single-child operator is looked through so that the flag lands on its operand;
            // otherwise the item's inverse flag is flipped in place.
            if (item.Type == MItemType.Operator && item.Items.Count == 1)
            {
                item.Items[0] = MultipliedByInverseOne(item.Items[0]);
            }
            else
            {
                item.Inverse = !item.Inverse;
            }
            return item;
        }
        private static MItem GroupOperatorPlus(MItem item)
        {
            // i moves on only past children that are kept as they are, so spliced or unwrapped
            // children are examined again and nesting at any depth is flattened.
            for (int i = 0; i < item.Items.Count; )
            {
                MItem child = item.Items[i];

                if (child.Text == "-")
                {
                    if (child.Items.Count > 1)
                    {
                        // A difference a - b - c becomes a sum by negating every term after the
                        // first.
                        for (int l = 1; l < child.Items.Count; l++)
                            child[l] = MultipliedByMinusOne(child[l]);
                    }
                    else if (child.Items.Count == 1)
                    {
                        // A unary minus is replaced by its negated operand, and the same index is
                        // checked again.
                        item.Items[i] = MultipliedByMinusOne(child[0]);
                        continue;
                    }
                }

                // For example, +(3, -(4, 1)) becomes +(3, 4, -1); a "+" or "-" child with no
                // children is simply dropped.
                if (child.Text == "+" || child.Text == "-")
                {
                    // A negative nested sum hands its sign to each spliced term.
                    item.Items.RemoveAt(i);
                    for (int l = 0; l < child.Items.Count; l++)
                        item.Items.InsertInto(i + l, child.Negative ? MultipliedByMinusOne(child[l]) : child[l]);
                }
                else
                {
                    i++;
                }
            }
            // The result is a new "+" node with this node's origin and flags, so a "-" node passed
            // in comes out as a sum.
            return MItem.Create(item.Items, "+", MItemType.Operator, item.Origin, item.Negative, item.Inverse);
        }
        /// <summary>
        /// Flattens nested "*" and "/" into one "*" list. Divisors become inverses, the nested
        /// node's inverse flag is pushed onto each spliced child and its sign onto the product.
        /// </summary>
        private static MItem GroupOperatorMultiplication(MItem item)
        {
            for (int i = 0; i < item.Items.Count;)
            {
                MItem child = item.Items[i];
                if (child.Text == "/")
                {
                    if (child.Items.Count > 1)
                    {
                        // a / b / c becomes a * b⁻¹ * c⁻¹; a single-child "/" is not inverted.
                        for (int l = 1; l < child.Items.Count; l++)
                            child[l] = MultipliedByInverseOne(child[l]);
                    }
                }
                if (child.Text == "*" || child.Text == "/")
                {
                    item.Items.RemoveAt(i);
                    // A negative node's sign goes once onto the parent product, not onto every
                    // factor, where an even count of factors would cancel it.
                    if (child.Negative)
                        item.Negative = !item.Negative;
                    for (int l = 0; l < child.Items.Count; l++)
                    {
                        // For example, *(a, /(b, c)) becomes *(a, b, c⁻¹).
                        item.Items.InsertInto(i + l, child[l]);
                        if (child.Inverse)
                            item[i + l].Inverse = !item[i + l].Inverse;
                    }
                }
                else
                {
                    i++;
                }
            }
            return MItem.Create(item.Items, "*", MItemType.Operator, item.Origin, item.Negative, item.Inverse);
        }
        public static MItem GroupOpertors(MItem item)
        {
            {
                MItem temp = item;
                if (temp.Type == MItemType.Operator)
                {
                    while (true)
                    {
                        if (temp.Text == "+" || temp.Text == "-")
                        {
                            if (temp.Items.Count > 1)
                            {
                                // A multi-term difference is turned into a sum here, because
                                // GroupOperatorPlus converts only nested "-" children and not the
                                // node it is given.
                                if (temp.Text == "-")
                                {
                                    for (int l = 1; l < temp.Items.Count; l++)
                                        temp[l] = MultipliedByMinusOne(temp[l]);
                                }
                                temp = GroupOperatorPlus(temp);
                            }
                            else if (temp.Items.Count == 1 && temp.Text == "-")
                            {
                                // The loop runs again so that the operand, if it is itself a sum
                                // or product, is grouped too.
                                temp = MultipliedByMinusOne(temp[0]);
                                continue;
                            }
                        }

                        // Grouping a sum yields a "+" node, so a node grouped as a sum is not also
                        // grouped as a product.
                        if (temp.Text == "*" || temp.Text == "/")
                        {
                            if (temp.Text == "/")
                            {
                                for (int l = 1; l < temp.Items.Count; l++)
                                    temp[l] = MultipliedByInverseOne(temp[l]);
                            }
                            temp = GroupOperatorMultiplication(temp);
                        }
                        break;
                    }
                }
                // Children are grouped recursively whether or not this node was an operator.
                for (int l = 0; l < temp.Items.Count; l++)
                    temp[l] = GroupOpertors(temp[l]);
                return temp;
            }
        }
        /// <summary>
        /// The root may come back as a new node, so the caller must use the returned item.
        /// </summary>
        public static MItem Proceed(MItem item)
        {
            // Alle operatoren die in der klammer sind werden zusehmen gefasst.
            // 3 - 4 + 1 wird (3 + (-4) + 1)
            return GroupOpertors(item);
        }
    }
}
