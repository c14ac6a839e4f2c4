namespace SchemaGeneration;
