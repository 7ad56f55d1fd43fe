/*
 * Pairs an artifact type key of any type with an untyped value.
 */
namespace Framework.Logging
{
    public class Artifact<T>
    {
        public T ArtifactType { get; set; }

        public object Value { get; set; }
    }
} 
