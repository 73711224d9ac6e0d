namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using System.Collections.Generic;

    /// <summary>
    /// Node of a small tree of values; the root made with the parameterless constructor holds no
    /// value, and AddChild returns the new child so that it can get children itself.
    /// </summary>
    public class TreeNode<T>
    {
        private readonly List<TreeNode<T>> _children = new List<TreeNode<T>>();

        public TreeNode()
        {
        }

        public TreeNode(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public IEnumerable<TreeNode<T>> Children => _children;

        public TreeNode<T> AddChild(T value)
        {
            var child = new TreeNode<T>(value);
            _children.Add(child);
            return child;
        }
    }
}
