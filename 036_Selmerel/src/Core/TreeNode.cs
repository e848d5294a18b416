/*
 * A generic tree node holding one value; its children start as an empty list.
 */
namespace Selmerel.Core;

public class TreeNode<T> 
{
    public T Data { get; set; }
    public List<TreeNode<T>> Children { get; set; }

    public TreeNode(T data)
    {
        Data = data;
        Children = [];
    }
}
